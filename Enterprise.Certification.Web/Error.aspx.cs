/*
 * Shows an error message and title passed in an encoded "data" query parameter, with a link to the
 * home page. The SecureQueryString property decodes that parameter once per request and keeps the
 * result. If decoding fails it falls back to an empty instance, so the page still renders. The
 * title comes from the decoded data when present, and otherwise from the site map description.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Workflow.Business;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using CargoWise.Common;
using CargoWise.EntityFramework;
using CargoWise.Types;
using System.Net.Mail;

namespace Enterprise.Certification.Web
{
    public class Error : BasePage
    {
        private SecureQueryString secureQueryString;

        protected System.Web.UI.WebControls.Literal MessageDescription;
        protected System.Web.UI.WebControls.HyperLink HomeLink;

        protected override void OnLoad(EventArgs e)
        {
            HomeLink.NavigateUrl = AppInstance.HomePage;
            MessageDescription.Text = SecureQueryString["message"];
        }

        public override string PageTitle
        {
            get 
            {
                string title = SecureQueryString["title"];

                if (!String.IsNullOrEmpty(title))
                    return title;

                // An empty or missing title falls back to the current site map node's description,
                // or to an empty string when there is no current node.
                return base.PageTitle;
            }
        }

        private SecureQueryString SecureQueryString
        {
            get
            {
                if (secureQueryString == null)
                {
                    string queryData = Request.QueryString["data"];

                    try
                    {
                        secureQueryString = new SecureQueryString(queryData);
                    }
                    catch (QueryStringException)
                    {
                        // A parameter that fails to decode gives an empty instance, so the message
                        // and title lookups run against no data instead of throwing.
                        secureQueryString = new SecureQueryString();
                    }
                }
                return secureQueryString;
            }
        }
    }
}
