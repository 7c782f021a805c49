/*
 * Keeps a library path and comma-separated .swf names in shared storage, and on each render writes
 * plugin markup for one of those names chosen at random. Render answers missing settings or a
 * library it cannot resolve with a prompt. Otherwise it fills the template's placeholders with
 * size attributes and the file URL and writes the result inside a one-cell table. Both properties
 * are hidden from the standard property grid and are edited through RandomFlashMovieToolPart,
 * which GetToolParts supplies ahead of the standard tool part.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Utilities;
using System.ComponentModel;

namespace RandomFlashMovieWebPart
{
    [DefaultProperty("ImagesList"),
    ToolboxData("<{0}:RandomFlashMovieWebPart runat=server></{0}:RandomFlashMovieWebPart>"),
    XmlRoot(Namespace = "RandomFlashMovieWebPart.RandomFlashMovieWebPart"),
    Description("The Random Flash Movie WebPart will allow an author to select one or more flash movies from the resource gallery. One of the movies will be randomly displayed when the user is in presentation mode.")
    ]
    public class RandomFlashMovieWebPart : Microsoft.SharePoint.WebPartPages.WebPart
    {
        /// <summary>
        /// Template with placeholders: WWW and HHH stand for the width and height attributes, and
        /// XXX, used twice, for the movie URL. Render substitutes each with string.Replace, which
        /// changes every occurrence.
        /// </summary>
        private const string FLASH_MARKUP =
            "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\"" +
            "codebase=\"http://active.macromedia.com/flash4/cabs/swflash.cab#version=4,0,0,0\"WWW HHH>" +
            "<param name=\"movie\" value=\"XXX\">" +
            " <param name=\"quality\" value=\"high\"><param name=\"bgcolor\" value=\"#FFFFFF\">" +
            "<embed src=\"XXX\" quality=\"high\"  bgcolor=\"#FFFFFF\"  WWW  HHH " +
            "type=\"application/x-shockwave-flash\" " +
             "pluginspage=\"http://www.macromedia.com/shockwave/download/index.cgi?P1_Prod_Version=ShockwaveFlash\">" +
            "  </embed>" +
            "  </object> ";

        private string myImagesList;
        private string myImagesNames;
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RandomFlashMovieWebPart class.
        /// </summary>
        public RandomFlashMovieWebPart()
        {
        }
        #endregion

        #region WebPart properties

        /// <summary>
        /// Shared storage gives every user the same value. Holds a library path such as
        /// "/sub/Docs", as built by the tool part's AddLists and resolved by Utils.GetListByPath.
        /// </summary>
        [Browsable(false),
        FriendlyName("Videos Document Library"),
        WebPartStorage(Storage.Shared),
        System.ComponentModel.Description("This is the document list that holds the flash movies")]
        public string ImagesList
        {
            get
            {
                return myImagesList;
            }
            set
            {
                myImagesList = value;
            }
        }

        /// <summary>
        /// Comma-separated file names such as "a.swf,b.swf", written by the tool part's
        /// GetSelectedValues; Render picks one of them.
        /// </summary>
        [
        System.ComponentModel.Description("This is the list of videos to randomly change"),
        WebPartStorage(Storage.Shared),
        Browsable(false),
        FriendlyName("Random Flash Videos")
        ]
        public string ImagesNames
        {
            get
            {
                return myImagesNames;
            }
            set
            {
                myImagesNames = value;
            }
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Renders one of the selected flash movies, chosen at random.
        /// Overridden from System.Web.UI.Control.
        /// </summary>
        /// <param name="output">The HtmlTextWriter object that receives the control content.</param>
        protected override void Render(HtmlTextWriter output)
        {

            // Null and empty settings both end rendering with a prompt, so the code below always
            // has a library path and a non-empty name string.
            if (string.IsNullOrEmpty(ImagesList))
            {
                output.Write("This WebPart will randomly display flash videos from a Document Library, please specify one.");
                return;
            }
            if (string.IsNullOrEmpty(ImagesNames))
            {
                output.Write("Please select the videos you want to randomly display.");
                return;
            }
            // The as cast yields null both when no list matches the path and when the list found
            // is not a document library.
            SPDocumentLibrary spDocLibrary = Utils.GetListByPath(ImagesList) as SPDocumentLibrary;
            if (spDocLibrary == null)
                output.Write("Sorry! you must first indicate a name for an SharePoint Document Library where the flash movies are stored.");
            else if (ImagesNames == null)
                output.Write("Please select one or more movies that you what to be randomly selected and rendered in this control");
            else
            {
                this.EnsureChildControls();

                output.RenderBeginTag(HtmlTextWriterTag.Table);

                output.RenderBeginTag(HtmlTextWriterTag.Tr);
                output.RenderBeginTag(HtmlTextWriterTag.Td);
                if ((ImagesList != null) && (ImagesNames != null))
                {
                    // Random.Next(n) returns 0 to n-1: "a.swf,b.swf,c.swf" gives n = 3 and an
                    // index of 0, 1 or 2, so each render may show a different movie.
                    string[] selectedMoviesList = ImagesNames.Split(',');
                    int numberOfMovies = selectedMoviesList.Length;
                    Random random = new Random();
                    int randomVideo = random.Next(numberOfMovies);

                    string flashMarkup = FLASH_MARKUP;
                    // Width and height are added only when set and are HTML-encoded because they
                    // go into attributes; unset, their placeholders are removed.
                    if (!string.IsNullOrEmpty(Width))
                        flashMarkup = flashMarkup.Replace("WWW", " width=\"" + SPHttpUtility.HtmlEncode(Width) + "\"");
                    if (!string.IsNullOrEmpty(Height))
                        flashMarkup = flashMarkup.Replace("HHH", " height = \"" + SPHttpUtility.HtmlEncode(Height) + "\"");
                    flashMarkup = flashMarkup.Replace("WWW", "").Replace("HHH", "");
                    // The URL is the library's web URL, its folder and the file name, for
                    // example ".../sub/Docs/a.swf". It is encoded because it goes into the src and
                    // value attributes.
                    flashMarkup = flashMarkup.Replace("XXX", SPHttpUtility.HtmlEncode(spDocLibrary.ParentWeb.Url + "/" + spDocLibrary.RootFolder.Url + "/" + selectedMoviesList[randomVideo]));

                    output.Write(flashMarkup);
                }
                output.RenderEndTag();
                output.RenderEndTag();

                output.RenderEndTag();
            }
        }

         /// <summary>
         /// Array order sets the order in the edit pane: the custom settings panel comes first,
         /// then the standard WebPartToolPart with the web part's common properties.
         /// </summary>
         public override ToolPart[] GetToolParts()
         {
             ToolPart[] toolparts = new ToolPart[2];
             toolparts[0] = new RandomFlashMovieToolPart();
             toolparts[1] = new WebPartToolPart();

             return toolparts;
         }

        

    }

        #endregion

}
