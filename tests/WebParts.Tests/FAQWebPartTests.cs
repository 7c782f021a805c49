/*
 * Renders FAQWebPart over PageHost's FAQ, Missing and Empty lists. It checks for one accordion
 * pane per item, with the title HTML-encoded and the content left as markup, and for a message
 * when the list is missing or empty.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace WebParts.Tests
{
    public class FAQWebPartTests
    {
        private static string Render(string listName)
        {
            FAQWebPart.FAQWebPart part = new FAQWebPart.FAQWebPart();
            part.FAQListName = listName;
            return PageHost.Run(part);
        }

        [Fact]
        public void ShowsOnePanePerItemWithTheTitleEncodedAndTheContentAsStored()
        {
            string html = Render("FAQ");

            // The FAQ list holds three items, including one with no Content attribute, so there
            // are three headers.
            Assert.Equal(3, Regex.Matches(html, "class=\"accordionHeader\"").Count);
            // The title "Q & A" is encoded to "Q &amp; A". The XML-escaped Content parses to
            // "<b>Yes</b>" and must come through unencoded.
            Assert.Contains("Q &amp; A", html);
            Assert.Contains("<b>Yes</b>", html);
            Assert.Contains("Second", html);
            Assert.Contains("Blank", html);
        }

        [Theory]
        [InlineData("Missing", "The list &quot;Missing&quot; could not be found!")]
        [InlineData("Empty", "The list &quot;Empty&quot; has no items!")]
        public void TellsWhenTheListIsMissingOrEmpty(string listName, string message)
        {
            string html = Render(listName);

            Assert.Contains(message, html);
            Assert.DoesNotContain("accordionHeader", html);
        }
    }
}
