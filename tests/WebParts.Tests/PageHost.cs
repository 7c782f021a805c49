using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using Microsoft.SharePoint;

namespace WebParts.Tests
{
    /// <summary>
    /// Does the host's part as the example page does: SPContext from the site file, then the web
    /// parts added to the form once it is initialized, as SharePoint's web part manager adds them.
    /// </summary>
    internal static class PageHost
    {
        public const string Site = @"<Web Url='http://localhost:8080'>
  <List Title='FAQ'><Item Title='Q &amp; A' Content='&lt;b&gt;Yes&lt;/b&gt;'/><Item Title='Second' Content='Two'/><Item Title='Blank'/></List>
  <List Title='Empty'/>
  <DocumentLibrary Title='Pages'><Item Name='home.swf'/></DocumentLibrary>
  <DocumentLibrary Title='Movies'><Item Name='a.swf'/><Item Name='B.SWF'/><Item Name='notes.txt'/></DocumentLibrary>
  <PictureLibrary Title='Photos' Url='Pictures'>
    <Item Name='a.png' Title='Mango' Length='300' Modified='2020-01-02'/>
    <Item Name='b.jpg' Title='Apple' Length='100' Modified='2020-01-03'/>
    <Item Name='c.gif' Title='Zebra' Length='200' Modified='2020-01-01'/>
  </PictureLibrary>
  <Web Name='sub'><DocumentLibrary Title='Clips'><Item Name='c.swf'/></DocumentLibrary></Web>
</Web>";

        static PageHost()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            domain.SetData(".appPath", Path.GetTempPath().TrimEnd('/') + "/");
            domain.SetData(".appVPath", "/");
            domain.SetData(".hostingVirtualPath", "/");
            domain.SetData(".hostingInstallDir", "/usr/lib/mono/4.5");
        }

        /// <summary>Runs a page holding the parts; a query holding __VIEWSTATE makes it a postback.</summary>
        public static string Run(Page page, string query, params Control[] parts)
        {
            StringWriter writer = new StringWriter();
            HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/Default.aspx", query), new HttpResponse(writer));
            SPContext.Current = new SPContext(new SPSite(XElement.Parse(Site)));
            HtmlForm form = new HtmlForm();
            page.Controls.Add(form);
            page.InitComplete += delegate
            {
                foreach (Control part in parts)
                    form.Controls.Add(part);
            };
            page.ProcessRequest(HttpContext.Current);
            return writer.ToString();
        }

        public static string Run(params Control[] parts)
        {
            return Run(new Page(), "", parts);
        }
    }
}
