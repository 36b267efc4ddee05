using System;
using System.IO;
using System.Linq;
using CargoWise.Common;
using CargoWise.EntityFramework;
using Enterprise.Certification.Business;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Environment;
using Xunit;

namespace Enterprise.Tests
{
    [CollectionDefinition("certification site")]
    public class CertificationSiteCollection : ICollectionFixture<CertificationSite> { }

    /// <summary>
    /// Seeds countries, an applicant (Ann, who may use every section), the support user and an org
    /// contact, then serves the certification site with ./start until the tests are done.
    /// </summary>
    public partial class CertificationSite : IDisposable
    {
        public const string Email = "ann@example.com";
        public const string Password = "Secret123";
        public readonly string Url;
        public readonly string DatabaseFile;
        public readonly CertificateApplicant Applicant;
        public readonly OrgContact Contact;
        readonly SiteHost host;

        public CertificationSite()
        {
            DatabaseFile = TestDatabase.Create();
            var factory = new BusinessObjectFactory();
            foreach (var country in new[] { "AU Australia", "NZ New Zealand", "FR France" })
            {
                var row = factory.New<RefCountry>();
                row.RN_Code = country.Substring(0, 2);
                row.RN_Desc = country.Substring(3);
            }
            Applicant = factory.New<CertificateApplicant>();
            Applicant.HA_FullName = "Ann Example";
            Applicant.HA_EmailAddress = Email;
            Applicant.SetPassword(Password);
            Applicant.AllowAccreditations = Applicant.AllowAssessments = Applicant.AllowSkillTests = true;
            var support = factory.New<GlbStaff>();
            support.GS_LoginName = "supportuser";
            support.StaffPlainTextPassword = "support";
            var organisation = factory.New<OrgHeader>();
            organisation.OH_Code = "ACME";
            Contact = factory.New<OrgContact>();
            Contact.OC_OH = organisation.PK;
            Contact.OC_ContactName = "Carl Contact";
            Contact.OC_Email = "carl@example.com";
            // Bob may use assessments only; Cat and Dot (whose password the tests change) no section.
            foreach (var name in new[] { "Bob", "Cat", "Dot" })
            {
                var other = factory.New<CertificateApplicant>();
                other.HA_FullName = name + " Example";
                other.HA_EmailAddress = name.ToLower() + "@example.com";
                other.SetPassword(Password);
                other.AllowAssessments = name == "Bob";
            }
            SeedLists(factory);
            factory.Save();
            host = new SiteHost(DatabaseFile, "certification/Login.aspx");
            Url = host.Url + "certification/";
        }

        partial void SeedLists(BusinessObjectFactory factory);

        /// <summary>A browser signed in with the given e-mail and password, for Australia.</summary>
        public Browser SignIn(string email = Email, string password = Password)
        {
            var browser = new Browser(Url);
            browser.Get("Login.aspx");
            browser.Post("SigninBtn", "LoginNameTextBox", email, "PasswordTextBox", password, "CountryDropDown", "AU");
            return browser;
        }

        /// <summary>Makes the site's database the one this process uses.</summary>
        public void UseDatabase()
        {
            System.Environment.SetEnvironmentVariable("ENTERPRISE_DB", DatabaseFile);
        }

        /// <summary>A token (SecureQueryString) of the name/value pairs, made with the site's key.</summary>
        public string Token(params string[] nameValues)
        {
            UseDatabase();
            var query = new SecureQueryString();
            for (var i = 0; i < nameValues.Length; i += 2)
                query.Add(nameValues[i], nameValues[i + 1]);
            return query.ToString();
        }

        public void Setting(RegistrySetting<string> setting, string value)
        {
            UseDatabase();
            setting.SetValue(Guid.Empty, Guid.Empty, Guid.Empty, value);
        }

        /// <summary>The text of the newest mail sent to the address, or null.</summary>
        public static string MailTo(string address)
        {
            var folder = Path.Combine(TestDatabase.Root, ".host", "mail");
            if (!Directory.Exists(folder))
                return null;
            return new DirectoryInfo(folder).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc)
                .Select(f => File.ReadAllText(f.FullName)).FirstOrDefault(text => text.Contains("To: " + address));
        }

        public void Dispose()
        {
            host.Dispose();
        }
    }
}
