/*
 * Serves as an abstract SharePoint web part base that makes sure the page has an ASP.NET AJAX
 * ScriptManager and lets derived parts report error messages. OnInit reuses the page's
 * ScriptManager or creates one, and adjusts SharePoint's form submission script.
 * CreateChildControls adds a ValidationSummary bound to a random validation group for this
 * instance. RegisterError adds an invisible, already failed validator in that group, so its
 * message appears in the summary. A derived part must call base.CreateChildControls before
 * RegisterError; otherwise the request is transferred to SharePoint's error page.
 */
using System;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.Utilities;
using System.Drawing;

namespace PelreTix.SharePoint
{
    [CLSCompliant(false)]
    [XmlRoot(Namespace = "PelreTix.SharePoint.AjaxBasePart")]
    public abstract class AjaxBasePart : Microsoft.SharePoint.WebPartPages.WebPart
    {

        /// <summary>
        /// A GUID string set when the summary is created. It ties this part's validators to its own
        /// summary, so several parts on one page don't show each other's errors.
        /// </summary>
        private string _ValidationGroupId;

        private ValidationSummary _ErrorContainer;

        private ScriptManager _AjaxManager;

        [WebPartStorage(Storage.None)]
        public ScriptManager AjaxManager
        {
            get { return _AjaxManager; }
            set { _AjaxManager = value; }
        }

        protected override void OnInit(EventArgs e)
        {

            base.OnInit(e);

            // A page may hold only one ScriptManager, so an existing one, added by another part or
            // the page itself, is reused.
            _AjaxManager = ScriptManager.GetCurrent(this.Page);

            if (_AjaxManager == null)
            {
                _AjaxManager = new ScriptManager();
                _AjaxManager.EnablePartialRendering = true;

                // Registered under this part's ID as key; a second registration with the same type
                // and key is ignored by the page.
                this.Page.ClientScript.RegisterStartupScript(typeof(AjaxBasePart), this.ID, "_spOriginalFormAction = document.forms[0].action;", true);

                //Moss onsubmit-handling script fight with AJAX
                if (this.Page.Form != null)
                {

                    string sOnSubmitAtt = this.Page.Form.Attributes["onsubmit"];
                    // Only this exact handler text is rewritten. Dropping "return" still runs the
                    // wrapper, but its result can no longer cancel the submit.
                    if (!String.IsNullOrEmpty(sOnSubmitAtt) && sOnSubmitAtt == "return _spFormOnSubmitWrapper();")
                    {
                        this.Page.Form.Attributes["onsubmit"] = "_spFormOnSubmitWrapper();";
                    }

                    // Index 0 puts the ScriptManager ahead of every other control in the form.
                    // Without a form, the new manager is kept in the field but never added to the
                    // page.
                    this.Page.Form.Controls.AddAt(0, _AjaxManager);
                }
            }
        }


        protected override void CreateChildControls()
        {

            base.CreateChildControls();

            // Guards against repeated calls adding a second summary and replacing the validation
            // group ID.
            if (!this.Controls.Contains(_ErrorContainer))
            {

                _ValidationGroupId = Guid.NewGuid().ToString();

                _ErrorContainer = new ValidationSummary();
                _ErrorContainer.ID = "_ErrorContainer";
                _ErrorContainer.ValidationGroup = _ValidationGroupId;
                _ErrorContainer.BorderStyle = BorderStyle.Solid;
                _ErrorContainer.BorderWidth = Unit.Pixel(3);
                _ErrorContainer.BorderColor = Color.Red;
                this.Controls.Add(_ErrorContainer);

            }
        }

        /// <summary>
        /// Each call adds another validator, so the summary lists messages in the order they were
        /// registered.
        /// </summary>
        public void RegisterError(string message)
        {

            if (this.Controls.Contains(_ErrorContainer))
            {

                int ref_num = 0;

                // HttpContext.Items lives for one request and is shared by all parts, so IDs keep
                // counting across parts: the first error is _Error_1, the next _Error_2.
                if (System.Web.HttpContext.Current.Items["GetUniqueControlId"] != null)
                {
                    ref_num = (int)System.Web.HttpContext.Current.Items["GetUniqueControlId"];
                }
                else
                {
                    ref_num = 0;
                }

                ref_num++;

                System.Web.HttpContext.Current.Items["GetUniqueControlId"] = ref_num;


                CustomValidator newerr = new CustomValidator();
                newerr.ID = "_Error_" + ref_num;
                newerr.ValidationGroup = _ValidationGroupId;
                newerr.Display = ValidatorDisplay.None;
                // Setting IsValid directly marks the validator as failed without running any
                // check. Display None hides it in place, so the message shows only in the summary.
                newerr.IsValid = false;
                newerr.ErrorMessage = message;
                this.Controls.Add(newerr);

            }
            else
            {
                // Reached when the summary isn't among this part's controls, usually because the
                // derived CreateChildControls skipped the base call.
                SPUtility.TransferToErrorPage("The CreateChildControls function of the AjaxBasePart has not been called.  You probably need to add \"base.CreateChildControls()\" to the top of your CreateChildControls override.");
            }
        }

    }


}
