// Replacement written for this project: the certification applicants, their accreditations and
// tests, what the site's lists select, and the ways an applicant's account is made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CargoWise.Common;
using CargoWise.ComponentModel;
using CargoWise.EntityFramework;
using CargoWise.Schema;
using CargoWise.Types;
using Enterprise.MasterFiles.Business;
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Web.Business;
using Enterprise.ZArchitecture.Workflow.Business;
using TestStatus = Enterprise.Recruiter.Business.HRJobApplicantSkillRatingTest.StatusEnum;

namespace Enterprise.Certification.Business
{
    /// <summary>
    /// An applicant of the certification site, with the sections it may use (the Allow flags). A new
    /// applicant saved without a password registered themselves: where the registry names an
    /// approver (RecruiterDataRegistry.RegistrationApprover), the approver is mailed a request to
    /// CreateUser.aspx and the applicant is not written; otherwise they get a password by e-mail.
    /// </summary>
    public class CertificateApplicant : HRJobApplicant
    {
        public bool AllowAccreditations { get => Get<bool>("HA_AllowAccreditations"); set => Set(value, "HA_AllowAccreditations"); }
        public bool AllowAssessments { get => Get<bool>("HA_AllowAssessments"); set => Set(value, "HA_AllowAssessments"); }
        public bool AllowSkillTests { get => Get<bool>("HA_AllowSkillTests"); set => Set(value, "HA_AllowSkillTests"); }

        /// <summary>An unsaved stand-in for a user with no applicant record (the support user).</summary>
        public static CertificateApplicant GetNewCertificateApplicantForSpecialUser(BusinessObjectFactory factory, string userName)
        {
            var applicant = factory.GetNull<CertificateApplicant>();
            applicant.HA_FullName = userName;
            applicant.HA_EmailAddress = userName;
            return applicant;
        }

        /// <summary>The test's address with a qdata token naming this applicant (HA), the test (HT) and the country.</summary>
        public string GetTestUrl(AutoHRJobSkillTest skillTest, string countryCode)
        {
            var query = new SecureQueryString();
            query.Add("HA", PK.ToString());
            query.Add("HT", skillTest.PK.ToString());
            query.Add("country", countryCode ?? "");
            var url = skillTest.HT_TestUrl.ToString();
            return url + (url.Contains("?") ? "&" : "?") + "qdata=" + HttpUtility.UrlEncode(query.ToString());
        }

        protected internal override bool OnSaving()
        {
            if (IsInDatabase || Password != null)
                return true;
            var approver = RecruiterDataRegistry.Instance.RegistrationApprover.Value;
            if (string.IsNullOrEmpty(approver))
            {
                SetNewPassword();
                new ContactPasswordEmail(this) { ShouldAddNoteAndEvent = false, ShouldSaveBizOFactoryOnSent = false }.SendEmail();
                return true;
            }
            var request = new SecureQueryString();
            foreach (var column in Values.Keys.Where(c => c != PKColumn))
                request.Add(column, Convert.ToString(Values[column]));
            var context = HttpContext.Current;
            var action = context == null ? "CreateUser.aspx" : new Uri(context.Request.Url, VirtualPathUtility.ToAbsolute("~/CreateUser.aspx")).ToString();
            Mailer.Send(approver, "Account request: " + HA_FullName, string.Format(
                "<p>{0} ({1}) asks for an account.</p><form method=\"post\" action=\"{2}\"><input type=\"hidden\" name=\"v\" value=\"{3}\" />" +
                "<input type=\"submit\" value=\"Create the account\" /></form>", HttpUtility.HtmlEncode(HA_FullName),
                HttpUtility.HtmlEncode(HA_EmailAddress), HttpUtility.HtmlAttributeEncode(action), HttpUtility.HtmlAttributeEncode(request.ToString())), true);
            return false;
        }
    }

    /// <summary>The site user: the Allow flags and the country are those of the signed-in applicant (all for the support user).</summary>
    public class CertificateApplicantWebUser : WebUser
    {
        /// <summary>The country chosen at sign-in; empty (all countries) when the global one was chosen.</summary>
        public string CountryCode { get; set; }

        CertificateApplicant Applicant
        {
            get { return LoggedInUser == null ? null : new BusinessObjectFactory().Load<CertificateApplicant>(LoggedInUser.PK); }
        }

        public bool AllowAccreditations { get { return IsSuperUser || Applicant != null && Applicant.AllowAccreditations; } }
        public bool AllowAssessments { get { return IsSuperUser || Applicant != null && Applicant.AllowAssessments; } }
        public bool AllowSkillTests { get { return IsSuperUser || Applicant != null && Applicant.AllowSkillTests; } }
    }

    /// <summary>
    /// A skill test set for an applicant (HY_HA, HY_HT), with HY_Status until the first attempt;
    /// after that its status is that of the latest attempt (RatingTest).
    /// </summary>
    [Table("HRJobApplicantSkillTest", "HY")]
    public class CertificateApplicantSkillTest : BusinessObject
    {
        public ZGuid HY_HA { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid HY_HT { get => Get<ZGuid>(); set => Set(value); }
        public TestStatus HY_Status { get => Get<TestStatus>(); set => Set(value); }

        public CertificateApplicant Applicant { get { return Reference<CertificateApplicant>("HY_HA"); } }
        public AutoHRJobSkillTest SkillTest { get { return Reference<AutoHRJobSkillTest>("HY_HT"); } }

        List<HRJobApplicantSkillRatingTest> Attempts
        {
            get
            {
                var query = new ZQuery(new ColumnSchema("H3_HA"), HY_HA);
                query.AddToFilter(JoinCondition.And, new ColumnSchema("H3_HT"), SQLComparisonOperator.Equals, HY_HT);
                return Factory.Load<HRJobApplicantSkillRatingTest>(query)
                    .OrderBy(t => t.CompletionDate.IsEmpty ? DateTime.MaxValue : t.CompletionDate.ToDateTime()).ToList();
            }
        }

        /// <summary>The latest attempt (one not completed counts as the latest), or null.</summary>
        public HRJobApplicantSkillRatingTest RatingTest { get { return Attempts.LastOrDefault(); } }

        public TestStatus StatusAsEnum { get { var last = RatingTest; return last == null ? HY_Status : last.StatusAsEnum; } }

        public string Status { get { return ZPropertyInfo.Words(StatusAsEnum.ToString()); } }

        /// <summary>The attempts sat (marked, passed or failed) before the latest one.</summary>
        public int TimesSat
        {
            get
            {
                var attempts = Attempts;
                return attempts.Take(attempts.Count - 1).Count(a => IsSat(a.StatusAsEnum));
            }
        }

        internal static bool IsSat(TestStatus status)
        {
            return status == TestStatus.Marked || status == TestStatus.Pass || status == TestStatus.Fail;
        }
    }

    /// <summary>An applicant's accreditation: a skill and the applicant's tests of it.</summary>
    public class CertificateApplicantSkill : BusinessObject
    {
        readonly List<CertificateApplicantSkillTest> tests;

        public CertificateApplicantSkill(JobSkill skill, IEnumerable<CertificateApplicantSkillTest> tests)
        {
            JobSkill = skill;
            this.tests = tests.ToList();
        }

        public JobSkill JobSkill { get; private set; }

        public int TestsPassCount { get { return tests.Count(t => t.StatusAsEnum == TestStatus.Pass); } }
        public int TestsFailCount { get { return tests.Count(t => t.StatusAsEnum == TestStatus.Fail); } }

        /// <summary>The tests not passed yet.</summary>
        public int TestsRequiredCount { get { return tests.Count - TestsPassCount; } }

        /// <summary>The average rating of the latest attempts sat, in whole per cent.</summary>
        public decimal CalculatedRatingTotal
        {
            get
            {
                var ratings = tests.Select(t => t.RatingTest).Where(r => r != null && CertificateApplicantSkillTest.IsSat(r.StatusAsEnum)).ToList();
                return ratings.Count == 0 ? 0 : Math.Round(ratings.Average(r => r.H3_SkillTestRating));
            }
        }

        public bool IsCompleted { get { return tests.Count > 0 && TestsRequiredCount == 0; } }

        public bool IsStarted { get { return tests.Any(t => t.StatusAsEnum != TestStatus.Selected && t.StatusAsEnum != TestStatus.Booked); } }
    }

    /// <summary>
    /// What the certification pages list for an applicant (BusinessObjectDataSource gives it the
    /// page's applicant). A category is a skill's HS_Category (ACC, ASS, SKL); an empty country
    /// code means every country. A sort expression orders the result, by skill description when empty.
    /// </summary>
    public class CertificationBizODataSourceProvider
    {
        readonly CertificateApplicant applicant;

        public CertificationBizODataSourceProvider(CertificateApplicant applicant)
        {
            this.applicant = applicant;
        }

        IEnumerable<CertificateApplicantSkillTest> Tests(string countryCode, string category, bool filter = true)
        {
            // The support user has no applicant record: every test shows, as an unsaved one under the test's key.
            var tests = applicant.IsInDatabase
                ? applicant.Factory.Load<CertificateApplicantSkillTest>(new ZQuery(new ColumnSchema("HY_HA"), applicant.PK))
                : applicant.Factory.Load<AutoHRJobSkillTest>(new ZQuery()).Select(test =>
                {
                    var preview = applicant.Factory.Preview<CertificateApplicantSkillTest>(test.PK);
                    preview.HY_HT = test.PK;
                    return preview;
                }).ToList();
            return tests.Where(t =>
            {
                var skill = t.SkillTest.JobSkill;
                return !filter || skill.HS_Category == category && (string.IsNullOrEmpty(countryCode) || skill.HS_CountryCode.IsEmpty || skill.HS_CountryCode == countryCode);
            });
        }

        BusinessObjectList<CertificateApplicantSkill> Skills(string countryCode, string category, Func<CertificateApplicantSkill, bool> filter, string orderBy)
        {
            var skills = Tests(countryCode, category).GroupBy(t => t.SkillTest.HT_HS)
                .Select(g => new CertificateApplicantSkill(g.First().SkillTest.JobSkill, g)).Where(filter);
            return new BusinessObjectList<CertificateApplicantSkill>(skills).SortBy(string.IsNullOrEmpty(orderBy) ? "JobSkill+HS_SkillDescription" : orderBy);
        }

        public BusinessObjectList<CertificateApplicantSkill> GetApplicantSkills(bool showNonCompletedOnly, string countryCode, string category, string orderBy)
        {
            return Skills(countryCode, category, s => !showNonCompletedOnly || !s.IsCompleted, orderBy);
        }

        public BusinessObjectList<CertificateApplicantSkill> GetCompletedApplicantSkills(string category, string orderBy)
        {
            return Skills(null, category, s => s.IsCompleted, orderBy);
        }

        /// <summary>Started (an attempt made) and not completed.</summary>
        public BusinessObjectList<CertificateApplicantSkill> GetInProgressApplicantSkills(string category, string orderBy)
        {
            return Skills(null, category, s => s.IsStarted && !s.IsCompleted, orderBy);
        }

        /// <summary>The applicant's tests of the category and country (assessments, skill tests), by skill then test name.</summary>
        public BusinessObjectList<CertificateApplicantSkillTest> GetApplicantSkillTests(string countryCode, string category)
        {
            return new BusinessObjectList<CertificateApplicantSkillTest>(Tests(countryCode, category)
                .OrderBy(t => t.SkillTest.JobSkill.HS_SkillDescription.ToString()).ThenBy(t => t.SkillTest.HT_TestName.ToString()));
        }

        /// <summary>The applicant's tests of the skill whose key is given (a Guid or its text); none without one.</summary>
        public BusinessObjectList<CertificateApplicantSkillTest> GetRelatedSkillTests(object skillKey)
        {
            var skill = Key(skillKey);
            return new BusinessObjectList<CertificateApplicantSkillTest>(Tests(null, null, false)
                .Where(t => !skill.IsEmpty && t.SkillTest.HT_HS == skill).OrderBy(t => t.SkillTest.HT_TestName.ToString()));
        }

        /// <summary>The training materials of the skill whose key is given; none without one.</summary>
        public BusinessObjectList<JobSkillMaterial> GetSkillMaterials(object skillKey)
        {
            var skill = Key(skillKey);
            var materials = skill.IsEmpty ? new List<JobSkillMaterial>() : applicant.Factory.Load<JobSkillMaterial>(new ZQuery(new ColumnSchema("HM_HS"), skill));
            return new BusinessObjectList<JobSkillMaterial>(materials.OrderBy(m => m.HM_Description.ToString()));
        }

        static ZGuid Key(object value)
        {
            ZGuid key;
            return ZGuid.TryParse(Convert.ToString(value), out key) ? key : ZGuid.Missing;
        }
    }

    /// <summary>The applicant of an org contact: the one with the contact's e-mail address, else a new one (with a password).</summary>
    public class OrgContactCertificateApplicantCreator
    {
        public CertificateApplicant LoadOrCreateFromContact(OrgContact contact)
        {
            var applicant = HRJobApplicant.LoadByEmail<CertificateApplicant>(contact.Factory, contact.OC_Email);
            if (applicant != null)
                return applicant;
            applicant = contact.Factory.New<CertificateApplicant>();
            applicant.HA_FullName = contact.OC_ContactName;
            applicant.HA_EmailAddress = contact.OC_Email;
            applicant.SetNewPassword();
            return applicant;
        }
    }

    /// <summary>Makes the applicant of an approved registration request (the columns that its token carries).</summary>
    public class ApprovedCertificateApplicantCreator
    {
        /// <summary>
        /// Saves the new applicant with a new password and mails it; null, with a report to the
        /// handler, when the request has no e-mail address or the address already has an account.
        /// </summary>
        public CertificateApplicant CreateAndSaveNewApplicant(BusinessObjectFactory factory, SecureQueryString query, INotificationHandler handler)
        {
            var email = query["HA_EmailAddress"];
            if (string.IsNullOrEmpty(email))
            {
                handler.ReportError("The account request holds no e-mail address.", "Invalid Request");
                return null;
            }
            if (HRJobApplicant.LoadByEmail<CertificateApplicant>(factory, email) != null)
            {
                handler.ReportInformation(string.Format("An account for {0} already exists.", email), "Account Exists");
                return null;
            }
            var applicant = factory.New<CertificateApplicant>();
            foreach (var column in query.AllKeys.Where(k => System.Text.RegularExpressions.Regex.IsMatch(k, "^HA_[A-Za-z0-9]+$") && query[k] != ""))
                applicant.SetValue(column, query[column]);
            applicant.SetNewPassword();
            factory.Save();
            new ContactPasswordEmail(applicant).SendEmail();
            return applicant;
        }
    }

    /// <summary>Changes the applicant's password: the old one must match, the new one be entered and confirmed.</summary>
    public class PasswordChangerBizO : BusinessObject
    {
        public PasswordChangerBizO(CertificateApplicant applicant)
        {
            Applicant = applicant;
        }

        public CertificateApplicant Applicant { get; private set; }

        public ZString LoginName { get { return Applicant.HA_EmailAddress; } }

        public ZString OldPassword { get => Get<ZString>(); set => Set(value); }
        public ZString NewPassword { get => Get<ZString>(); set => Set(value); }
        public ZString ConfirmPassword { get => Get<ZString>(); set => Set(value); }

        protected override void RunPreSaveValidationCore()
        {
            if (!Applicant.PasswordMatches(OldPassword))
                AddError("OldPassword", "The old password is not correct.");
            MandatoryValidation.CheckEntered(GetZPropertyInfo("NewPassword"));
            if (NewPassword != ConfirmPassword)
                AddError("ConfirmPassword", "The new password and its confirmation differ.");
        }

        /// <summary>Sets the new password on the applicant (saved with the factory) and clears the entries.</summary>
        public void ChangePassword()
        {
            Applicant.SetPassword(NewPassword);
            OldPassword = NewPassword = ConfirmPassword = ZString.Empty;
        }
    }
}
