/*
 * Tests the AJAX behaviour that FAQWebPart carries: several parts sharing one ScriptManager, the
 * rewriting of SharePoint's submit wrapper, and error reporting through RegisterError. Each test
 * hosts the parts through PageHost, which adds them to the form at InitComplete.
 */
using System;
using System.Linq;
using System.Web.UI;
using Xunit;

namespace WebParts.Tests
{
    public class AjaxBasePartTests
    {
        [Fact]
        public void TwoPartsShareOneScriptManagerFirstInTheForm()
        {
            FAQWebPart.FAQWebPart first = new FAQWebPart.FAQWebPart();
            FAQWebPart.FAQWebPart second = new FAQWebPart.FAQWebPart();
            Page page = new Page();
            PageHost.Run(page, "", first, second);

            Assert.IsType<ScriptManager>(page.Form.Controls[0]);
            Assert.Single(page.Form.Controls.Cast<Control>().OfType<ScriptManager>());
            // The test requires the second part to reuse the first part's manager rather than add
            // its own.
            Assert.Same(first.AjaxManager, second.AjaxManager);
        }

        [Fact]
        public void SharePointsSubmitWrapperNoLongerCancelsTheSubmit()
        {
            Page page = new Page();
            // The attribute is set in Page.Init, before PageHost adds the part at InitComplete, so
            // the part finds the returning wrapper and must drop the "return" that could cancel
            // the submit.
            page.Init += delegate { page.Form.Attributes["onsubmit"] = "return _spFormOnSubmitWrapper();"; };
            PageHost.Run(page, "", new FAQWebPart.FAQWebPart());

            Assert.Equal("_spFormOnSubmitWrapper();", page.Form.Attributes["onsubmit"]);
        }

        [Fact]
        public void RegisteredErrorShowsInTheSummary()
        {
            FAQWebPart.FAQWebPart part = new FAQWebPart.FAQWebPart();
            // The error is registered at PreRender, once child controls exist; the regex allows
            // tags between the _ErrorContainer element and the text.
            part.PreRender += delegate { part.RegisterError("The FAQ is broken"); };
            string html = PageHost.Run(part);

            Assert.Matches("_ErrorContainer\"[^>]*>[^<]*(<[^>]*>\\s*)*The FAQ is broken", html);
        }

        [Fact]
        public void ErrorBeforeCreateChildControlsEndsInTheErrorPage()
        {
            // The part is never put on a page, so its child controls were never built. Only the
            // message is checked, not the exception type.
            Exception error = Record.Exception(() => new FAQWebPart.FAQWebPart().RegisterError("The FAQ is broken"));

            Assert.Contains("The CreateChildControls function of the AjaxBasePart has not been called", error.Message);
        }
    }
}
