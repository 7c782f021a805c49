using System.Web.UI;

namespace FAQWebPart
{
    /// A template that shows the text it was given, as it is
    public class SimpleTemplate : ITemplate
    {
        private string myText;

        public SimpleTemplate(string text)
        {
            myText = text;
        }

        public void InstantiateIn(Control container)
        {
            container.Controls.Add(new LiteralControl(myText));
        }
    }
}
