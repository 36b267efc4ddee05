/*
 * Application class for the certification site. It creates the site user type, names the
 * application cookie, and maps the default and login pages to the forms authentication settings.
 * Before each handler runs, it looks up the requested file's lower-cased physical path in a table
 * of restricted pages. A listed page is allowed only when the site user holds the permission its
 * flag names; otherwise the request is redirected to the error page with an unauthorized title and
 * message. Paths not in the table are allowed.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Web.GUI;
using CargoWise.Common;
using Enterprise.Certification.Business;
using Enterprise.ZArchitecture.Web.Business;
using System.Collections.Generic;
using CargoWise.EntityFramework;
using CargoWise.Schema;
using Enterprise.ZArchitecture.Core;

namespace Enterprise.Certification.Web
{
	public class Global : ZGlobal
	{
        /// <summary>
        /// Built from MapPath on first use and then reused by this application instance.
        /// </summary>
        private Dictionary<string, string> restrictedContentDictionary;

        public override string DefaultPage
        {
            get { return FormsAuthentication.DefaultUrl; }
        }

        public override string LoginPage
        {
            get { return FormsAuthentication.LoginUrl; }
        }

        public new CertificateApplicantWebUser SiteUser
        {
            get { return (CertificateApplicantWebUser)base.SiteUser; }
        }

        #region Overrides

        /// <summary>
        /// Because base.SiteUser holds this type, the SiteUser casts here and in BasePage succeed.
        /// </summary>
        public override WebUser GetNewSiteUser()
        {
            return new CertificateApplicantWebUser();
        }

        protected override string ApplicationCookieName
        {
            get { return "EDIWebAccreditation"; }
        }

        #endregion

        #region Event Handlers

        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            // This runs for each request after session state has been acquired and before the page
            // handler executes.
            if (!AreSecurityRightsGrantedForCurrentRequest())
            {
                RedirectAsUnauthorizedPageRequest();
            }
        }

        #endregion
        
        public void RedirectAsUnauthorizedPageRequest()
        {
            SecureQueryString qs = new SecureQueryString();
            qs["title"] = Res.Get(C.Label_Unauthorized_Page_Request);
            qs["message"] = Res.Get(C.Label_You_are_not_authorized_to_view_this_page);

            // The encoded data is URL-encoded because it travels in a query parameter, and
            // Error.aspx reads it back from "data".
            var url = string.Format("~/Error.aspx?data={0}", HttpUtility.UrlEncode(qs.ToString()));
            RedirectUrl(url);
        }

        private bool AreSecurityRightsGrantedForCurrentRequest()
        {
            bool result = true;
            // Keys are stored lower-cased as well, so matching ignores case. For example,
            // "C:\Site\COMPLETED.ASPX" and "c:\site\completed.aspx" find the same entry.
            string requestPhysicalPath = RequestPhysicalPath.ToLower();
            string securityFlag;
            
            // A path not in the table leaves result true.
            if(RestrictedContentDictionary.TryGetValue( requestPhysicalPath, out securityFlag ))
            {
                switch(securityFlag)
                {
                    case "ACC":
                        result = SiteUser.AllowAccreditations;
                        break;
                    case "ASS":
                        result = SiteUser.AllowAssessments;
                        break;
                    case "SKT":
                        result = SiteUser.AllowSkillTests;
                        break;
                    // A flag that is none of the three known values denies access.
                    default:
                        result = false;
                        break;

                }
            }

            return result;
        }

        /// <summary>
        /// Virtual, so a derived class can replace how the redirect is performed or where the
        /// request path comes from.
        /// </summary>
        protected virtual void RedirectUrl(string url)
        {
            Response.Redirect( url );
        }

        protected virtual string RequestPhysicalPath
        {
            get { return Request.PhysicalPath; }
        }

        Dictionary<string, string> RestrictedContentDictionary
        {
            get
            {
                if(restrictedContentDictionary == null)
                {
                    // The flags "ACC", "ASS" and "SKT" match the switch above. Add throws on a
                    // duplicate key, so each page must appear only once.
                    restrictedContentDictionary = new Dictionary<string, string>();
                    restrictedContentDictionary.Add( MapPath("~/AllAccreditations.aspx").ToLower(), "ACC" );
                    restrictedContentDictionary.Add( MapPath("~/Completed.aspx").ToLower(), "ACC" );
                    restrictedContentDictionary.Add( MapPath("~/InProgress.aspx").ToLower(), "ACC" );
                    restrictedContentDictionary.Add( MapPath("~/Assessments/AllAssessments.aspx").ToLower(), "ASS" );
                    restrictedContentDictionary.Add( MapPath("~/SkillTests/AllSkillTests.aspx").ToLower(), "SKT" );
                }

                return restrictedContentDictionary;
            }
        }
    }
}
