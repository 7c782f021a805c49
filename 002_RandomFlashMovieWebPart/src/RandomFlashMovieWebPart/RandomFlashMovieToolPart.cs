/*
 * Lets an author pick a document library anywhere in the site collection, tick .swf files in it,
 * and save both on the web part being edited. CreateChildControls builds a prompt, a library
 * dropdown and a multi-select movie list. It fills the dropdown by walking every web from the root
 * web, then loads the saved library's movies and reselects the saved names. Changing the dropdown
 * posts back and reloads the movies, and ApplyChanges writes the choices back as ImagesList and
 * ImagesNames.
 */
using System;
using System.Text;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Utilities;

namespace RandomFlashMovieWebPart
{
    public class RandomFlashMovieToolPart : ToolPart
    {
        private Literal message = null;
        private ListBox listMovies = null;
        private DropDownList ddlList = null;

        public RandomFlashMovieToolPart()
        {
            this.Title = "Random Flash Video Settings";
        }

        protected override void CreateChildControls()
        {
            ddlList = new DropDownList();
            // Posts back as soon as another library is picked, so SelectedIndexChanged can refill
            // the movie list.
            ddlList.AutoPostBack = true;
            listMovies = new ListBox();
            listMovies.SelectionMode = ListSelectionMode.Multiple;
            listMovies.ID = "listMovies";
            
            ddlList.ID = "ddlLists";

            message = new Literal();
            message.Text = "Please choose a Document list to select the images:";

            this.Controls.Add(message);
            this.Controls.Add(ddlList);
            this.Controls.Add(listMovies);

            // The walk starts at the root web and its URL is the prefix stripped from each entry,
            // so entries are paths from the root web, the form Utils.GetListByPath resolves.
            SPWeb web = SPContext.Current.Site.RootWeb;
            AddLists(web.Url, web, ddlList);

           

            ddlList.SelectedIndexChanged += new EventHandler(ddlList_SelectedIndexChanged);

            // The saved library must be selected and its movies loaded before UpdateSelectedMovies
            // runs, because that method can only mark items already in the ListBox.
            RandomFlashMovieWebPart webPart = ParentToolPane.SelectedWebPart as RandomFlashMovieWebPart;
            ddlList.SelectedValue = webPart.ImagesList;
            LoadMoviesList(ddlList.SelectedValue);
            UpdateSelectedMovies(webPart);

        }


        /// <summary>
        /// Adds one entry per document library in web and, recursively, every subweb, using the
        /// same path as text and value. Paths are built from the list title, which
        /// Utils.GetListByPath later looks up. ParentWebUrl "/sub" with title "Docs" gives
        /// "/sub/Docs", while a list in "/" gives "/Docs" rather than "//Docs".
        /// </summary>
        protected void AddLists(string removePrefix, SPWeb web, DropDownList ddlList)
        {
            foreach (SPList list in web.Lists)
            {
                // only show document libraries in our DDL
                if (list is SPDocumentLibrary)
                {
                    string listUrl;

                    if ( list.ParentWebUrl.Equals("/"))
                        listUrl = "/" + list.Title;
                    else
                        listUrl = list.ParentWebUrl + "/" + list.Title;
                    if  ( list.ParentWebUrl.Equals(removePrefix))
                    {                    
                        listUrl = "/" + list.Title;
                    }
                    if (PublishingWeb.GetPagesListId(web).Equals(list.ID))
                    {
                            //Don't want to show Pages
                    }
                    else
                    {
                        string cleanUrl = listUrl.Replace(removePrefix, "");
                        ddlList.Items.Add(new ListItem(cleanUrl, cleanUrl)); 

                    }
                }
            }
            // Recursively call the method for all webs
            foreach (SPWeb tmpWeb in web.Webs)
            {
                AddLists(removePrefix, tmpWeb, ddlList);
                // Each web taken from Webs is disposed once its whole subtree is listed; the root
                // web from SPContext is left open.
                tmpWeb.Dispose();
            }
        }

        private void ddlList_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadMoviesList(ddlList.SelectedValue);
        }

        /// <summary>
        /// Clears the ListBox and refills it with every item of the library at listName whose name
        /// ends in "swf" in any case, so "Intro.SWF" is kept. Selections made before a library
        /// change are discarded.
        /// </summary>
        private void LoadMoviesList(string listName)
        {
            SPList spList = Utils.GetListByPath(listName);
            listMovies.Items.Clear();

            foreach (SPListItem item in spList.Items)
            {
                if (item.Name.ToLower().EndsWith("swf"))
                    listMovies.Items.Add(new ListItem(item.Name));
            }
        }

        protected override void RenderToolPart(HtmlTextWriter output)
        {
            this.EnsureChildControls();

            // Saved values are applied only on the first request. On a postback the controls
            // already hold the posted choices, and reapplying would reset the dropdown and
            // reselect names the author had just cleared.
            if (Page.IsPostBack == false)
            {
                RandomFlashMovieWebPart webPart = ParentToolPane.SelectedWebPart as RandomFlashMovieWebPart;
                if (webPart.ImagesList != null)
                {
                    ddlList.SelectedValue = webPart.ImagesList;
                }
                UpdateSelectedMovies(webPart);
            }
            

            output.RenderBeginTag(HtmlTextWriterTag.Table);

            // Display Message
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            message.RenderControl(output);
            output.RenderEndTag();
            output.RenderEndTag();

            // Display current drop down
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            ddlList.RenderControl(output);
            output.RenderEndTag();
            output.RenderEndTag();


            // Display current list of images
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            listMovies.RenderControl(output);
            output.RenderEndTag();
            output.RenderEndTag();

            output.RenderEndTag();
        }

        /// <summary>
        /// Splits the saved names on commas and selects each ListBox item whose text matches one
        /// exactly, case included. Names not in the list are ignored, and existing selections are
        /// not cleared.
        /// </summary>
        private void UpdateSelectedMovies(RandomFlashMovieWebPart webPart)
        {

            if (webPart.ImagesNames != null)
            {
                string[] selectedMovies = webPart.ImagesNames.Split(',');
                foreach (string movieName in selectedMovies)
                {
                    foreach (ListItem item in listMovies.Items)
                    {
                        if (item.Text.Equals(movieName))
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
                
        }


        //
        //  Update the ImagesList and ImagesNames in the WebPart.
        //
        public override void ApplyChanges()
        {
            RandomFlashMovieWebPart webPart = ParentToolPane.SelectedWebPart as RandomFlashMovieWebPart;
            webPart.ImagesList = ddlList.SelectedValue;
            webPart.ImagesNames = GetSelectedValues(listMovies);
        }

        /// <summary>
        /// Joins the values of selected items with commas and no spaces: with a.swf and c.swf
        /// selected it returns "a.swf,c.swf", and with none an empty string, which Render treats as
        /// no selection.
        /// </summary>
        protected string GetSelectedValues(ListBox list)
        {
            StringBuilder sb = new StringBuilder();
            int itemCount = 0;
            foreach (ListItem item in list.Items)
            {
                if (item.Selected)
                {
                    if (itemCount > 0)
                        sb.Append(",");
                    sb.Append(item.Value); 
                    itemCount++;
                }
            }
            return sb.ToString();
        }
    }
}
