/*
 * Base class for pages that need a signed-in applicant. OnLoad signs out and redirects to the
 * forms login URL when the site user is not logged in. GetNewDataSource supplies the applicant
 * record of the logged-in user as the page's data source, and BusinessEntity exposes it with its
 * type. Page_Load turns off response caching.
 */
using System;
using System.Web.Security;
using System.Web;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Certification.Business;
using Enterprise.ZArchitecture.Web.UI.WebControls;
using Enterprise.ZArchitecture.Web.Business;

namespace Enterprise.Certification.Web
{
    public abstract class AuthorizedBasePage : BasePage
    {
        public CertificateApplicant BusinessEntity
        {
            get { return (CertificateApplicant)DataSource; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!AppInstance.SiteUser.IsLoggedIn)
            {
                FormsAuthentication.SignOut();
                // A Response.Redirect call with one argument ends the response, so base.OnLoad is
                // not reached for a user who is signed out.
                Response.Redirect(FormsAuthentication.LoginUrl);
            }

            base.OnLoad(e);
        }

        protected override BusinessObject GetNewDataSource()
        {
            var applicant = Factory.Load<CertificateApplicant>(AppInstance.SiteUser.LoggedInUser.PK);

            // When no applicant matches the user's key, one is built from the forms ticket name
            // instead of returning null. The cast below requires the current identity to be a
            // FormsIdentity.
            if (applicant == null)
            {
                var identity = (FormsIdentity)HttpContext.Current.User.Identity;
                applicant = CertificateApplicant.GetNewCertificateApplicantForSpecialUser(Factory, identity.Ticket.Name);
            }

            return applicant;
        }

        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // NoCache stops browsers and proxies from serving a stored copy of these applicant
            // pages.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
        }
    }
}
