using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.Security;
using Enterprise.ZArchitecture.Core;
using System.Web.UI;
using Enterprise.ZArchitecture.Web.Business;
using Enterprise.ZArchitecture.Web.UI.WebControls;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using CargoWise.Common;
using CargoWise.EntityFramework;

namespace Enterprise.Certification.Web
{
    public abstract class BasePage : ZPage
    {
        public CertificateApplicantWebUser SiteUser
        {
            // This cast throws unless the site user object is a CertificateApplicantWebUser.
            get { return (CertificateApplicantWebUser)base.SiteUser; }
        }

        public new Global AppInstance
        {
            get { return (Global)base.AppInstance; }
        }

        /// <summary>
        /// Gets a value whether to show footer or not. Derived class can override to change the default behaviour.
        /// </summary>
        protected override bool ShowFooter
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value whether to show login status string or not. Derived class can override to change the default behaviour.
        /// </summary>
        protected override bool ShowLoginStatus
        {
            get { return false; }
        }

        public bool SaveDataSourceFactory()
        {
            // This exposes the protected base save as a public method.
            return base.SaveDataSourceFactory();
        }

        protected override bool ShouldTraverseControlTreeAndExtractOnInit
        {
            get { return false; }
        }

        public virtual string PageTitle
        {
            get
            {
                // Pages outside the site map get an empty title rather than a null reference.
                if (SiteMap.CurrentNode == null)
                    return "";
                else
                    return SiteMap.CurrentNode.Description;
            }
        }

        public void ReportError(string message, string caption)
        {
            // Error.aspx reads the same "message" and "title" keys back from the "data" parameter.
            var query = new SecureQueryString();
            query.Add("message", message);
            query.Add("title", caption);

            // The serialized query is URL-encoded so it survives as one query-string value. The
            // redirect ends the current request.
            Response.Redirect(string.Format("~/Error.aspx?data={0}",  HttpUtility.UrlEncode(query.ToString())));
        }
    }
}
