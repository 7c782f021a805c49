/*
 * Builds a web part that reads the items of a named SharePoint list on the current site and shows
 * each item as a collapsible question and answer. CreateChildControls calls the base class first,
 * then adds one AJAX Control Toolkit Accordion per list item. When the list is missing or empty,
 * it adds a message instead. Render makes sure the children exist and then writes only them. When
 * FAQListName is unset or there is no SharePoint context, only the base class's controls are
 * added.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.Utilities;
using AjaxControlToolkit; 


///
/// FAQWebPart
/// Uses the SharePoint Web Part API to create a web part that can be used in 
/// SharePoint to display an ASP.NET AJAX accordian control for FAQs and answers
///

namespace FAQWebPart
{
    /// this is the actual Web Part
    [XmlRoot(Namespace = "FAQWebPart.FAQWebPart")]
    [DefaultProperty("FAQListName"),
    ToolboxData("<{0}:FAQWebPart runat=server></{0}:FAQWebPart>")]
    public class FAQWebPart : PelreTix.SharePoint.AjaxBasePart
    {
        #region properties

        /// <summary>
        /// Backing field for the shared, editable list name; it stays null until configured.
        /// </summary>
        private string myFAQListName;
        [Browsable(true),
        WebPartStorage(Storage.Shared),
        Description("This is the list that will be used to get the data. It must have a title and a content column"),
        FriendlyName("FAQ List Name")]
        public string FAQListName
        {
            get { return myFAQListName; }
            set { myFAQListName = value; }
        }

        #endregion

        #region events

        public FAQWebPart()
        {
            this.Title = "Frequently Asked Questions";
        }

        protected override void CreateChildControls()
        {
          // Must run first: it adds the validation summary that RegisterError in the base class
          // checks for.
          base.CreateChildControls();
          
          SPContext mycontext = SPContext.Current;
          // SPContext.Current is null outside a SharePoint request, so no FAQ content or message
          // is added then.
          if (mycontext != null)
          {
            if (FAQListName != null)
            {
              SPListCollection lists = mycontext.Web.Lists;
              // TryGetList gives null instead of throwing when no list has this title, which
              // selects the "could not be found" message below.
              SPList mylist = lists.TryGetList(FAQListName);
              if (mylist != null && mylist.Items.Count > 0)
              {
                // Counter for ID suffixes: the first item gets accordion0 and accPane0, the second
                // accordion1 and accPane1, so sibling IDs never clash.
                int i = 0;
                foreach (SPListItem item in mylist.Items)
                {
                  // Each item gets its own Accordion with a single pane, so every question opens
                  // and closes independently of the others.
                  Accordion accordion = new Accordion();
                  int myId = i++;
                  accordion.ID = "accordion" + myId;
                  accordion.HeaderCssClass = "accordionHeader";
                  accordion.ContentCssClass = "accordionContent";
                  accordion.FadeTransitions = false;
                  accordion.FramesPerSecond = 40;
                  accordion.TransitionDuration = 200;
                  accordion.AutoSize = AutoSize.None;
                  // Lets the single pane be closed again after it has been opened.
                  accordion.RequireOpenedPane = false;
                  accordion.SuppressHeaderPostbacks = true;

                  AccordionPane ap = new AccordionPane();
                  ap.ID = "accPane" + myId;
                  // Only the Title value is HTML-encoded. Convert.ToString turns a null field into
                  // an empty string.
                  string head = SPHttpUtility.HtmlEncode(Convert.ToString(item["Title"]));
                  // The Content value is passed unencoded, so any markup stored in the column is
                  // rendered as HTML.
                  string cont = Convert.ToString(item["Content"]);
                  ap.Header = new SimpleTemplate(head);
                  ap.Content = new SimpleTemplate(cont);

                  accordion.Panes.Add(ap);

                  Controls.Add(accordion);
                }
              }else
              {
                // Reached when the list is missing or has zero items. The configured name is
                // encoded before it is placed in the message.
                Literal txt = new Literal();
                if (mylist == null)
                  txt.Text = " The list &quot;" + SPHttpUtility.HtmlEncode(FAQListName) + "&quot; could not be found!";
                else
                  txt.Text = " The list &quot;" + SPHttpUtility.HtmlEncode(FAQListName) + "&quot; has no items!";
                this.Controls.Add(txt);
              }
            }
          }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Forces CreateChildControls to run before output, even when no earlier stage
            // triggered it.
            EnsureChildControls();
            RenderChildren(output);
        }

        #endregion


    }


}
