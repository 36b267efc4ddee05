/*
 * Sign-in page backed by a CertificationLoginManager that is kept across postbacks. When the page
 * builds that manager, it may fill it in from an encoded "qdata" link. An empty contact key fills
 * in fixed credentials. A real contact key loads the contact, makes sure a matching applicant with
 * accreditation access exists, and fills in that applicant's email. In both cases the email,
 * password, registration and reset rows are hidden. A successful sign-in copies the chosen country
 * into the site user, unless it is the global code, and then redirects to the default page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Enterprise.Certification.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Core.Web.Resources;
using Enterprise.ZArchitecture.Environment;
using Enterprise.ZArchitecture.Web.GUI;
using CargoWise.Common;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using Enterprise.Recruiter.Business;
using Enterprise.MasterFiles.Business;
using Enterprise.Certification.Web;

namespace Enterprise.Certification.Web
{
	public class Login : BasePage
	{
        /// <summary>
        /// Created in the constructor with its own redirect turned off, so SigninBtn_Click can
        /// store the country before redirecting.
        /// </summary>
        private readonly WebApplicationLoginHelper loginHelper;

        protected HtmlTableRow EmailRow;
        protected ZTextBox LoginNameTextBox;
        protected HtmlTableRow PasswordRow;
        protected ZTextBox PasswordTextBox;
        protected ZDropDownList CountryDropDown;
        protected System.Web.UI.WebControls.Button SigninBtn;
        protected System.Web.UI.WebControls.Label Message;
        protected HtmlTableRow RegisterHereRow;
        protected HtmlAnchor RegistrationPageLink;
        protected HtmlTableRow ResetPasswordRow;

        public Login()
        {
            loginHelper = new WebApplicationLoginHelper(this);
            loginHelper.IsRedirectAfterSignIn = false;
        }

		protected override BusinessObject GetNewDataSource()
		{
		    CertificationLoginManager loginManager = new CertificationLoginManager();
		    PrepopulateLoginDetailsIfRequired(loginManager);
            // The company code is not required, so sign-in here depends on name, password and
            // country only.
            loginManager.IsCompanyCodeRequired = false;
            return loginManager;
		}

		protected override void OnPreRender (EventArgs e)
		{
		    base.OnPreRender(e);

		    // The client-side check receives the dropdown's rendered ID and the global code. When
		    // it returns false, the postback is cancelled.
		    SigninBtn.OnClientClick = String.Format("if (!ConfirmGlobalCertificationCountry('{0}', '{1}')) return false;", CountryDropDown.ClientID, CertificationLoginManager.GlobalCountryCode);

            // A configured registration page replaces the link target; otherwise the link keeps
            // the value set in the markup.
            if (!string.IsNullOrEmpty(RecruiterDataRegistry.Instance.LearningCentreRegistrationPage.Value))
		        RegistrationPageLink.HRef = RecruiterDataRegistry.Instance.LearningCentreRegistrationPage.Value;
		}

		/// <summary>
		/// Gets the typed data source of this instance.
		/// </summary>
		public CertificationLoginManager BusinessEntity
		{
			get { return (CertificationLoginManager) DataSource; }
		}

		protected override bool IsPersistDataSourceBetweenPostbacks
		{
			get { return true; }
		}

        private void PrepopulateLoginDetailsIfRequired(CertificationLoginManager loginManager)
        {
            // Get contact PK from query string
            string queryString = Request.QueryString["qdata"];
            ZGuid orgContactFK;

            // Both the link data and a site user are required, because SetRelatedContact is called
            // on the site user.
            if (!string.IsNullOrEmpty(queryString) && SiteUser != null)
            {
                // A qdata value that fails to decode is ignored, and the normal form is shown.
                try
                {
                    // Crack the query string and pull out the details
                    SecureQueryString secureQueryString = new SecureQueryString(queryString);

                    // Prepopulate login info fields, if necessary (processing for an e-mail referral)
                    if (ZGuid.TryParse(secureQueryString["OC"], out orgContactFK))
                    {
                        // Only an OC value that parses as a GUID gets this far. ZGuid.Missing
                        // selects the fixed-credential case, and any other key is loaded as a
                        // contact.
                        bool isSpecialAuthentication = (orgContactFK == ZGuid.Missing);
                        
                        if (isSpecialAuthentication)
                        {
                            loginManager.UserName = "supportuser";
                            loginManager.Password = "PASSWORD_PLACEHOLDER";
                        }
                        else
                        {
                            OrgContact contact = new BusinessObjectFactory().Load<OrgContact>(orgContactFK);

                            // A contact without an email cannot supply a login name, so it is
                            // treated like a contact that failed to load.
                            if (contact != null && !contact.OC_Email.IsEmpty)
                            {
                                CertificateApplicant applicant = LoadOrCreateCertificateApplicant(contact);
                                
                                loginManager.UserName = applicant.HA_EmailAddress;
                                loginManager.Password = "PASSWORD_PLACEHOLDER";
                                // Records the contact key and the OH_Code value from the link on
                                // the site user.
                                SiteUser.SetRelatedContact(secureQueryString["OH_Code"], orgContactFK);
                            }
                            else
                            {
                                // Loading of org contact has failed
                                ReportError(ZString.Get(ResourceStringCategory.Application, "3d9425f7-4c7b-485c-8d8f-8ad5344b7957", "Login information is invalid."),
                                    ZString.Get(ResourceStringCategory.Application, "3d4047d0-6d56-457f-8067-9a79457ea7e7", "Login Failed"));
                            }
                        }

                        // Reached only when prefilling succeeded, because the failed-contact
                        // branch redirects and ends the request.
                        PasswordRow.Visible = false;
                        EmailRow.Visible = false;
                        RegisterHereRow.Visible = false;
                        ResetPasswordRow.Visible = false;
                    }
                }
                catch (QueryStringException)
                {
                }
            }
        }

        private CertificateApplicant LoadOrCreateCertificateApplicant(OrgContact contact)
        {
            bool shouldSave = false;
            var creator = new OrgContactCertificateApplicantCreator();
            var result = creator.LoadOrCreateFromContact(contact);

            // A newly created applicant is always saved.
            if(!result.IsInDatabase)
            {
                shouldSave = true;
            }

            // Every applicant reached through a contact link is given accreditation access, and an
            // existing applicant is saved only when this flag had to change.
            if (result.AllowAccreditations != true)
            {
                result.AllowAccreditations = true;
                shouldSave = true;
            }

            if (shouldSave)
            {
                // A single save through the contact's factory covers both a new applicant and a
                // changed flag.
                contact.Factory.Save();
            }

            return result;
        }

        protected void SigninBtn_Click(object sender, EventArgs e)
		{
		    // Sign-in is attempted only when the manager has no validation errors, such as a
		    // missing or invalid country.
		    if (!BusinessEntity.HasErrors)
		    {
		        if (loginHelper.SignIn())
		        {
		            CertificateApplicantWebUser siteUser = SiteUser;
                    // Choosing "##" leaves the site user's existing country code unchanged. For
                    // example, choosing "AU" stores "AU", which AllAccreditations then passes as
                    // its countryCode.
                    if (siteUser != null && BusinessEntity.CountryCode != CertificationLoginManager.GlobalCountryCode)
                        siteUser.CountryCode = BusinessEntity.CountryCode;

                    Response.Redirect(AppInstance.DefaultPage);
                }
                else
		            Message.Text = Res.Get(C.Label_Login_Failed);
		    }
		}
	}
}
