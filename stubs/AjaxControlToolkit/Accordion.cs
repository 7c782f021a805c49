// Stand-in for AjaxControlToolkit's accordion (not served by the NuGet registry here): panes
// open and close with a few lines of inline script, without animation.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// The toolkit's AutoSize also has Fill and Limit; this stub has only None.
    /// </summary>
    public enum AutoSize
    {
        None
    }

    public class AccordionPane : Control
    {
        public ITemplate Header { get; set; }

        public ITemplate Content { get; set; }
    }

    public class Accordion : WebControl
    {
        // Hides every content div, then shows the clicked one unless it was open and may close.
        private const string ToggleScript =
            "var c=this.nextElementSibling,o=c.style.display!='none',s=this.parentNode.children;" +
            "for(var i=1;i<s.length;i+=2)s[i].style.display='none';if(!o||{0})c.style.display='';";

        public Accordion() : base(HtmlTextWriterTag.Div) { }

        public string HeaderCssClass { get; set; }

        public string ContentCssClass { get; set; }

        /// <summary>
        /// Unlike the toolkit's accordion, this stub stores FadeTransitions, FramesPerSecond,
        /// TransitionDuration and AutoSize but never reads them, and panes open without animation.
        /// </summary>
        public bool FadeTransitions { get; set; }

        public int FramesPerSecond { get; set; }

        public int TransitionDuration { get; set; }

        public AutoSize AutoSize { get; set; }

        public bool RequireOpenedPane { get; set; }

        public bool SuppressHeaderPostbacks { get; set; }

        public ControlCollection Panes
        {
            get { return Controls; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            bool first = true;
            foreach (AccordionPane pane in Panes)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, HeaderCssClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(ToggleScript, RequireOpenedPane ? "true" : "false"));
                RenderTemplate(pane.Header, writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, ContentCssClass);
                if (!first)
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                RenderTemplate(pane.Content, writer);
                first = false;
            }
        }

        private static void RenderTemplate(ITemplate template, HtmlTextWriter writer)
        {
            PlaceHolder holder = new PlaceHolder();
            template.InstantiateIn(holder);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            holder.RenderControl(writer);
            writer.RenderEndTag();
        }
    }
}
