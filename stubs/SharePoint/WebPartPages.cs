// Stand-in for SharePoint's web part pages (a host program that can't be had here): web parts,
// tool parts and the edit pane in their plainest form.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebPartPages
{
    public enum Storage
    {
        None,
        Shared
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WebPartStorageAttribute : Attribute
    {
        public WebPartStorageAttribute(Storage storage) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name) { }
    }

    public class WebPart : Control, INamingContainer
    {
        public string Title { get; set; }

        public string Width { get; set; }

        public string Height { get; set; }

        public virtual ToolPart[] GetToolParts()
        {
            return new ToolPart[] { new WebPartToolPart() };
        }
    }

    public class ToolPart : Control, INamingContainer
    {
        public string Title { get; set; }

        public ToolPane ParentToolPane { get; set; }

        public virtual void ApplyChanges() { }

        /// <summary>Child controls are built here, before view state and posted data load.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void Render(HtmlTextWriter output)
        {
            RenderToolPart(output);
        }

        protected virtual void RenderToolPart(HtmlTextWriter output)
        {
            RenderChildren(output);
        }
    }

    public class WebPartToolPart : ToolPart { }

    /// <summary>The edit pane: the selected web part's tool parts and an OK button that applies them.</summary>
    public class ToolPane : Control, INamingContainer
    {
        public WebPart SelectedWebPart { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ToolPart[] parts = SelectedWebPart.GetToolParts();
            foreach (ToolPart part in parts)
            {
                part.ParentToolPane = this;
                Controls.Add(part);
            }
            Button ok = new Button();
            ok.ID = "OK";
            ok.Text = "OK";
            ok.Click += delegate
            {
                foreach (ToolPart part in parts)
                    part.ApplyChanges();
            };
            Controls.Add(ok);
        }
    }
}
