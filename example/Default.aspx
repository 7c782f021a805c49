<%@ Page Language="C#" %>
<%@ Assembly Name="System.Xml.Linq" %>
<%@ Import Namespace="System.Xml.Linq" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="Microsoft.SharePoint.WebPartPages" %>
<script runat="server">
    // The host's part, as SharePoint plays it: the site comes from App_Data/site.xml, the web parts
    // join the form once it is initialized, and the flash part's shared properties are kept.
    private RandomFlashMovieWebPart.RandomFlashMovieWebPart flash;

    protected override void OnPreInit(EventArgs e)
    {
        SPContext.Current = new SPContext(new SPSite(XElement.Load(Server.MapPath("~/App_Data/site.xml"))));
        base.OnPreInit(e);
    }

    protected override void OnInitComplete(EventArgs e)
    {
        base.OnInitComplete(e);
        FAQWebPart.FAQWebPart faq = new FAQWebPart.FAQWebPart();
        faq.FAQListName = "FAQ";
        flash = new RandomFlashMovieWebPart.RandomFlashMovieWebPart();
        flash.Width = "400";
        flash.Height = "300";
        flash.ImagesList = (string)Application["ImagesList"];
        flash.ImagesNames = (string)Application["ImagesNames"];
        ToolPane pane = new ToolPane();
        pane.ID = "pane";
        pane.SelectedWebPart = flash;
        ThumbnailWebPart.ThumbnailWebPart thumbnails = new ThumbnailWebPart.ThumbnailWebPart();
        thumbnails.PictureLibrary = "Photos";
        thumbnails.Columns = ThumbnailWebPart.ThumbnailColumns.three;
        thumbnails.SortBy = ThumbnailWebPart.ThumbnailSortBy.Last_Modified_Date;
        thumbnails.ShowFileSize = true;
        faqZone.Controls.Add(faq);
        flashZone.Controls.Add(flash);
        flashZone.Controls.Add(pane);
        thumbnailZone.Controls.Add(thumbnails);
    }

    protected override void OnPreRenderComplete(EventArgs e)
    {
        Application["ImagesList"] = flash.ImagesList;
        Application["ImagesNames"] = flash.ImagesNames;
        base.OnPreRenderComplete(e);
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <title>Web parts</title>
    <style>.accordionHeader { cursor: pointer; font-weight: bold; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Frequently asked questions</h2>
        <asp:PlaceHolder ID="faqZone" runat="server" />
        <h2>Random flash movie</h2>
        <asp:PlaceHolder ID="flashZone" runat="server" />
        <h2>Thumbnails</h2>
        <asp:PlaceHolder ID="thumbnailZone" runat="server" />
    </form>
</body>
</html>
