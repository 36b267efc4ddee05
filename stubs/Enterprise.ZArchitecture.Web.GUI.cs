// Replacement written for this project: the web application base of both sites, the login form's
// business object and the forms-authentication sign-in.
using System;
using System.Web;
using System.Web.Security;
using CargoWise.Common;
using CargoWise.ComponentModel;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.MasterFiles.Business;
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Schema;
using Enterprise.ZArchitecture.Web.Business;
using Enterprise.ZArchitecture.Web.GUI.WebControls;

namespace Enterprise.ZArchitecture.Web.GUI
{
    public class ZGlobal : HttpApplication
    {
        const string SiteUserKey = "ZGlobal.SiteUser";

        /// <summary>The application's virtual path with a trailing slash.</summary>
        public string ApplicationRoot
        {
            get { return VirtualPathUtility.AppendTrailingSlash(HttpRuntime.AppDomainAppVirtualPath ?? "/"); }
        }

        public virtual string DefaultPage
        {
            get { return ApplicationRoot + "Default.aspx"; }
        }

        public virtual string LoginPage
        {
            get { return ApplicationRoot + "Login.aspx"; }
        }

        public virtual string HomePage
        {
            get { return DefaultPage; }
        }

        public virtual string LogoImageURL
        {
            get { return ApplicationRoot + "Images/logo.gif"; }
        }

        /// <summary>The name of the company of the current branch (see EnvProxy.CurrentBranch).</summary>
        public virtual string CompanyName
        {
            get
            {
                var branch = CargoWise.ApplicationContext.EnvProxy.Instance.CurrentBranch;
                var company = branch == null ? null : branch.Company;
                return company == null ? "" : company.GC_Name.ToString();
            }
        }

        /// <summary>The site's own cookie, which SignOut removes with the session.</summary>
        protected virtual string ApplicationCookieName
        {
            get { return "ZApplication"; }
        }

        /// <summary>The user of this session: made by GetNewSiteUser on first use, kept in the session.</summary>
        public WebUser SiteUser
        {
            get
            {
                var session = Context == null ? null : Context.Session;
                if (session == null)
                    return GetNewSiteUser();
                var user = session[SiteUserKey] as WebUser;
                if (user == null)
                    session[SiteUserKey] = user = GetNewSiteUser();
                return user;
            }
        }

        public virtual WebUser GetNewSiteUser()
        {
            return new WebUser();
        }

        public string MapPath(string virtualPath)
        {
            return Server.MapPath(virtualPath);
        }

        /// <summary>Ends the forms sign-in and the session (with its site user), and drops the site's cookie.</summary>
        public void SignOut(bool redirectToLoginPage)
        {
            FormsAuthentication.SignOut();
            if (Context.Session != null)
            {
                Context.Session.Clear();
                Context.Session.Abandon();
            }
            Response.Cookies.Add(new HttpCookie(ApplicationCookieName) { Expires = DateTime.Now.AddDays(-1) });
            if (redirectToLoginPage)
                Response.Redirect(LoginPage);
        }
    }

    /// <summary>The login form: user name, password and, where required, a company code.</summary>
    public class LoginManager : BusinessObject
    {
        public class Schema
        {
            public const string UserName = "UserName";
            public const string Password = "Password";
            public const string CompanyCode = "CompanyCode";
        }

        public LoginManager()
        {
            IsCompanyCodeRequired = true;
        }

        protected virtual int Password_MaxLength
        {
            get { return 64; }
        }

        public bool IsCompanyCodeRequired { get; set; }

        public ZString UserName { get => Get<ZString>(); set => Set(value); }
        public ZString Password { get => Get<ZString>(); set => Set(value); }
        public ZString CompanyCode { get => Get<ZString>(); set => Set(value); }

        protected override void RunPreSaveValidationCore()
        {
            MandatoryValidation.CheckEntered(GetZPropertyInfo(Schema.UserName));
            MandatoryValidation.CheckEntered(GetZPropertyInfo(Schema.Password));
            if (Password.Length > Password_MaxLength)
                AddError(Schema.Password, string.Format("Password may have at most {0} characters.", Password_MaxLength));
            if (IsCompanyCodeRequired)
                MandatoryValidation.CheckEntered(GetZPropertyInfo(Schema.CompanyCode));
        }
    }

    /// <summary>
    /// Signs in the user that the page's LoginManager names, with forms authentication. The support
    /// user ("supportuser") signs in with the password of the staff member of that login name; an
    /// applicant with their e-mail address and password. A valid "qdata" token on the request
    /// (SecureQueryString) vouches for the user it names, in place of the password: its "OC" key is
    /// an org contact (whose e-mail must be the user name), or the empty key for the support user.
    /// </summary>
    public class WebApplicationLoginHelper
    {
        public const string SupportUserName = "supportuser";

        readonly ZPage page;

        public WebApplicationLoginHelper(ZPage page)
        {
            this.page = page;
            IsRedirectAfterSignIn = true;
        }

        /// <summary>When true, a sign-in goes on to the page asked for (or the default page).</summary>
        public bool IsRedirectAfterSignIn { get; set; }

        /// <summary>Validates the LoginManager and checks the user; true when signed in.</summary>
        public bool SignIn()
        {
            var manager = (LoginManager)page.DataSource;
            if (!manager.Validate())
                return false;
            var userName = manager.UserName.ToString().Trim();
            var factory = new BusinessObjectFactory();
            var vouched = IsVouchedFor(userName, factory);
            BusinessObject user;
            var isSupportUser = userName == SupportUserName;
            if (isSupportUser)
            {
                var staff = factory.LoadTop1<GlbStaff>(new ZQuery(GlbStaffSchema.GS_LoginName, SupportUserName));
                user = vouched || staff != null && staff.PasswordMatches(manager.Password) ? factory.GetNull<HRJobApplicant>() : null;
            }
            else
            {
                var applicant = HRJobApplicant.LoadByEmail<HRJobApplicant>(factory, userName);
                user = applicant != null && (vouched || applicant.PasswordMatches(manager.Password)) ? applicant : null;
            }
            if (user == null)
                return false;
            page.SiteUser.SignIn(user, isSupportUser);
            if (IsRedirectAfterSignIn)
                FormsAuthentication.RedirectFromLoginPage(userName, false);
            else
                FormsAuthentication.SetAuthCookie(userName, false);
            return true;
        }

        bool IsVouchedFor(string userName, BusinessObjectFactory factory)
        {
            try
            {
                var query = new SecureQueryString(page.Request.QueryString["qdata"]);
                ZGuid contactKey;
                if (!ZGuid.TryParse(query["OC"], out contactKey))
                    return false;
                if (contactKey.IsEmpty)
                    return userName == SupportUserName;
                var contact = factory.Load<OrgContact>(contactKey);
                return contact != null && !contact.OC_Email.IsEmpty && contact.OC_Email == userName;
            }
            catch (QueryStringException)
            {
                return false;
            }
        }
    }
}
