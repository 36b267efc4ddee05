/*
 * Exercises the certification site's account pages over HTTP through Browser against the shared
 * CertificationSite. Sign-in, token sign-in, registration with and without an approver, account
 * creation, profile edits, password change and reset, sign-out, the error page, the session slider
 * and the master page are each judged by the returned HTML and address. Mail is checked through
 * the files MailTo reads. Tests that change a registry setting set it back to empty in finally,
 * because the collection shares one site and database with the list tests.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Environment;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Signing in, registering, the profile, passwords and signing out, through HTTP.</summary>
    [Collection("certification site")]
    public class CertificationSiteTests
    {
        readonly CertificationSite site;

        public CertificationSiteTests(CertificationSite site)
        {
            this.site = site;
        }

        [Fact]
        public void LoginSignsInOrSaysWhyNot()
        {
            var browser = new Browser(site.Url);
            browser.Get("Login.aspx");
            // A wrong password is refused first; then each missing field gets its own message,
            // even when the other fields are right.
            browser.Post("SigninBtn", "LoginNameTextBox", CertificationSite.Email, "PasswordTextBox", "wrong", "CountryDropDown", "AU");
            Assert.Contains("Login Failed", browser.Page);
            browser.Post("SigninBtn", "LoginNameTextBox", CertificationSite.Email, "PasswordTextBox", CertificationSite.Password, "CountryDropDown", "");
            Assert.Contains("Country Code is required.", browser.Page);
            browser.Post("SigninBtn", "LoginNameTextBox", "", "PasswordTextBox", CertificationSite.Password, "CountryDropDown", "AU");
            Assert.Contains("User Name is required.", browser.Page);
            // With valid fields, the main applicant, who is allowed every section, lands on the
            // accreditations list.
            browser.Post("SigninBtn", "LoginNameTextBox", CertificationSite.Email, "PasswordTextBox", CertificationSite.Password, "CountryDropDown", "AU");
            Assert.EndsWith("/AllAccreditations.aspx", browser.Address.AbsolutePath);
        }

        [Fact]
        public void LoginTokenPrefillsTheContactOrSupportUser()
        {
            var browser = new Browser(site.Url);
            // A token carrying an org contact key and org code replaces the user name field and
            // hides the reset-password row, so only the country is posted.
            browser.Get("Login.aspx?qdata=" + WebUtility.UrlEncode(site.Token("OC", site.Contact.PK.ToString(), "OH_Code", "ACME")));
            Assert.DoesNotContain("LoginNameTextBox", browser.Page);
            Assert.DoesNotContain("ResetPasswordRow", browser.Page);
            browser.Post("SigninBtn", "CountryDropDown", "AU");
            Assert.EndsWith("/AllAccreditations.aspx", browser.Address.AbsolutePath);

            browser = new Browser(site.Url);
            // With an empty Guid as OC, the password box is hidden too, and the profile page
            // afterwards shows disabled fields.
            browser.Get("Login.aspx?qdata=" + WebUtility.UrlEncode(site.Token("OC", Guid.Empty.ToString())));
            Assert.DoesNotContain("PasswordTextBox", browser.Page);
            browser.Post("SigninBtn", "CountryDropDown", "AU");
            Assert.EndsWith("/AllAccreditations.aspx", browser.Address.AbsolutePath);
            browser.Get("EditProfile.aspx");
            Assert.Contains("disabled", browser.Page);
        }

        [Fact]
        public void DefaultPageGoesToTheFirstAllowedSection()
        {
            // This applicant is allowed assessments only, so the default page forwards there
            // instead of to accreditations.
            var browser = site.SignIn("bob@example.com");
            Assert.EndsWith("/Assessments/AllAssessments.aspx", browser.Address.AbsolutePath);
        }

        [Fact]
        public void RegisterCreatesTheAccountOrSendsTheRequest()
        {
            var browser = new Browser(site.Url);
            browser.Get("AllAccess/Register.aspx");
            // With no approver configured, registering creates the account at once and mails the
            // applicant.
            browser.Post("SaveButton", "FullNameTextBox", "Dan New", "EmailTextBox", "dan@example.com");
            Assert.Contains("Your new account has been created", browser.Page);
            Assert.NotNull(CertificationSite.MailTo("dan@example.com"));

            // Once an approver address is set, registering sends a request mail instead of
            // creating the account.
            site.Setting(RecruiterDataRegistry.Instance.RegistrationApprover, "boss@example.com");
            try
            {
                browser = new Browser(site.Url);
                browser.Get("AllAccess/Register.aspx");
                browser.Post("SaveButton", "FullNameTextBox", "Eve New", "EmailTextBox", "eve@example.com");
                Assert.Contains("Your account registration request has been submitted", browser.Page);
                // The approval mail carries the request in a form field named v; posting it to
                // CreateUser.aspx creates the account and mails its password.
                var request = Regex.Match(CertificationSite.MailTo("boss@example.com"), "name=\"v\" value=\"([^\"]+)\"").Groups[1].Value;
                browser.PostTo("CreateUser.aspx", "v=" + WebUtility.UrlEncode(request));
                var password = Regex.Match(CertificationSite.MailTo("eve@example.com"), "Your password is: (\\S+)").Groups[1].Value;
                browser = site.SignIn("eve@example.com", password);
                Assert.Contains("Eve New", browser.Get("EditProfile.aspx"));
                browser.Post("SaveButton", "CityTextBox", "Perth");
                Assert.Contains("Your profile has been updated.", browser.Page);
            }
            finally { site.Setting(RecruiterDataRegistry.Instance.RegistrationApprover, ""); }

            // Pointing the registration-page setting elsewhere makes Register.aspx redirect there;
            // here it targets the Error page.
            site.Setting(RecruiterDataRegistry.Instance.LearningCentreRegistrationPage, site.Url + "Error.aspx");
            try
            {
                browser.Get("AllAccess/Register.aspx");
                Assert.EndsWith("/Error.aspx", browser.Address.AbsolutePath);
            }
            finally { site.Setting(RecruiterDataRegistry.Instance.LearningCentreRegistrationPage, ""); }
        }

        [Fact]
        public void CreateUserMakesTheApprovedApplicant()
        {
            var browser = new Browser(site.Url);
            // A v value that is not a valid token creates nothing.
            browser.PostTo("CreateUser.aspx", "v=bad");
            Assert.DoesNotContain("has been created", browser.Page);

            // A token made with the site's key and holding name and e-mail is enough for
            // CreateUser.aspx to create the account.
            browser.PostTo("CreateUser.aspx", "v=" + WebUtility.UrlEncode(site.Token("HA_FullName", "Fay New", "HA_EmailAddress", "fay@example.com")));
            Assert.Contains("A new user account for Fay New - fay@example.com has been created", browser.Page);
            Assert.NotNull(CertificationSite.MailTo("fay@example.com"));
        }

        [Fact]
        public void EditProfileShowsAndSaves()
        {
            var browser = site.SignIn();
            browser.Get("EditProfile.aspx");
            Assert.Contains("Ann Example", browser.Page);
            browser.Post("SaveButton", "CityTextBox", "Perth");
            Assert.Contains("Your profile has been updated.", browser.Page);
            // A new session reading the saved city shows the update reached the database.
            Assert.Contains("Perth", site.SignIn().Get("EditProfile.aspx"));
        }

        [Fact]
        public void ChangeAndResetPassword()
        {
            // A separate applicant is used because its password changes, and later sign-ins with
            // the shared password must keep working.
            var browser = site.SignIn("dot@example.com");
            browser.Get("ChangePassword.aspx");
            browser.Post("ChangeButton", "OldPasswordTextBox", "wrong", "NewPasswordTextBox", "NewSecret1", "ConfirmPasswordTextBox", "NewSecret1");
            Assert.DoesNotContain("Your password has been changed", browser.Page);
            Assert.Contains("The old password is not correct.", browser.Page);
            browser.Post("ChangeButton", "OldPasswordTextBox", CertificationSite.Password, "NewPasswordTextBox", "NewSecret1", "ConfirmPasswordTextBox", "NewSecret1");
            Assert.Contains("Your password has been changed", browser.Page);
            Assert.NotNull(CertificationSite.MailTo("dot@example.com"));
            // Signing in with the new password works; this applicant has no section allowed and
            // stays on Default.aspx.
            Assert.EndsWith("/Default.aspx", site.SignIn("dot@example.com", "NewSecret1").Address.AbsolutePath);

            browser = new Browser(site.Url);
            browser.Get("ResetPassword.aspx");
            browser.Post("ResetButton", "EmailTextBox", "nobody@example.com");
            Assert.Contains("No account has this e-mail address.", browser.Page);
            browser.Post("ResetButton", "EmailTextBox", "dot@example.com");
            Assert.Contains("A new password has been sent to you by e-mail.", browser.Page);
            // The reset replaced the changed password, so it no longer signs in.
            Assert.Contains("Login Failed", site.SignIn("dot@example.com", "NewSecret1").Page);
        }

        [Fact]
        public void SignOutErrorPageAndSessionSlider()
        {
            var browser = site.SignIn();
            browser.Get("SignOut.aspx");
            browser.Get("EditProfile.aspx");
            // After sign-out, a protected page sends the browser back to the login page.
            Assert.EndsWith("/Login.aspx", browser.Address.AbsolutePath);

            // The error page takes its title and message from a token in its data parameter and
            // links back to the default page.
            browser.Get("Error.aspx?data=" + WebUtility.UrlEncode(site.Token("title", "Bad Thing", "message", "It broke.")));
            Assert.Contains("Bad Thing", browser.Page);
            Assert.Contains("It broke.", browser.Page);
            Assert.Contains("href=\"/certification/Default.aspx\"", browser.Page);

            browser = site.SignIn();
            browser.Get("_SessionExpirationSlider.aspx");
            // The first GET and the next nine postbacks still schedule the timer; the page from
            // the tenth postback no longer does.
            for (var i = 0; i < 10; i++)
            {
                Assert.Contains("window.setInterval", browser.Page);
                browser.Post(null);
            }
            Assert.DoesNotContain("window.setInterval", browser.Page);
        }

        [Fact]
        public void MastersShowLogoAccountLinkAndSlider()
        {
            var browser = site.SignIn();
            browser.Get("EditProfile.aspx");
            Assert.Contains("Images/logo.gif", browser.Page);
            Assert.Contains("_SessionExpirationSlider.aspx", browser.Page);
            Assert.DoesNotContain("My Account", browser.Page);

            // A non-empty CLIENT value makes the My Account link appear; the setting is cleared
            // again afterwards.
            site.Setting(new RegistrySetting<string>("CLIENT"), "Tordenor");
            try { Assert.Contains("My Account", browser.Get("EditProfile.aspx")); }
            finally { site.Setting(new RegistrySetting<string>("CLIENT"), ""); }
        }
    }
}
