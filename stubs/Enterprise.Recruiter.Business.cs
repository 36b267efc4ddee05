// Replacement written for this project: job applicants, skills, skill tests and their ratings, the
// password reset, and the recruitment registry settings.
using System;
using System.Linq;
using System.Net.Mail;
using CargoWise.ComponentModel;
using CargoWise.EntityFramework;
using CargoWise.Schema;
using CargoWise.Types;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Environment;
using Enterprise.ZArchitecture.Schema;

namespace Enterprise.Recruiter.Business
{
    public class RecruiterDataRegistry
    {
        public static readonly RecruiterDataRegistry Instance = new RecruiterDataRegistry();

        /// <summary>Where new users register; empty for the site's own AllAccess/Register.aspx.</summary>
        public RegistrySetting<string> LearningCentreRegistrationPage { get { return new RegistrySetting<string>("LEARNINGCENTREREGISTRATIONPAGE"); } }

        /// <summary>The e-mail address that approves registrations; empty when they need no approval.</summary>
        public RegistrySetting<string> RegistrationApprover { get { return new RegistrySetting<string>("CERTIFICATIONREGISTRATIONAPPROVER"); } }
    }

    /// <summary>
    /// A job applicant: the profile, and the login (the e-mail address, and the hash of the password
    /// in HA_Password). A password set here is kept in Password until the object goes, for the e-mail.
    /// </summary>
    [Table("HRJobApplicant", "HA")]
    public class HRJobApplicant : BusinessObject, IPasswordEmailSource
    {
        public ZString HA_Title { get => Get<ZString>(); set => Set(value); }
        public ZString HA_FullName { get => Get<ZString>(); set => Set(value); }
        public ZString HA_NameSuffix { get => Get<ZString>(); set => Set(value); }
        public ZDateTime HA_DateOfBirth { get => Get<ZDateTime>(); set => Set(value); }
        [List("Genders")]
        public ZString HA_Gender { get => Get<ZString>(); set => Set(value); }
        public ZString HA_Address1 { get => Get<ZString>(); set => Set(value); }
        public ZString HA_Address2 { get => Get<ZString>(); set => Set(value); }
        public ZString HA_City { get => Get<ZString>(); set => Set(value); }
        public ZString HA_State { get => Get<ZString>(); set => Set(value); }
        public ZString HA_Postcode { get => Get<ZString>(); set => Set(value); }
        [List("Countries")]
        public ZString HA_CountryCode { get => Get<ZString>(); set => Set(value); }
        public ZString HA_EmailAddress { get => Get<ZString>(); set => Set(value); }
        public ZString HA_MobilePhone { get => Get<ZString>(); set => Set(value); }
        public ZString HA_HomePhone { get => Get<ZString>(); set => Set(value); }
        public ZString HA_Fax { get => Get<ZString>(); set => Set(value); }
        public ZString HA_WorkPhone { get => Get<ZString>(); set => Set(value); }
        public ZString HA_WorkPhoneExtension { get => Get<ZString>(); set => Set(value); }
        [List("ChallengePhraseTypes")]
        public ZString HA_ChallengePhraseType { get => Get<ZString>(); set => Set(value); }
        public ZString HA_ChallengePhrase { get => Get<ZString>(); set => Set(value); }
        [List("Countries")]
        public ZString HA_NationalityCode { get => Get<ZString>(); set => Set(value); }
        public ZString HA_Password { get => Get<ZString>(); set => Set(value); }

        public string Password { get; private set; }

        public CodeDescriptionPairList Genders { get { return Pairs("", "", "M", "Male", "F", "Female"); } }

        public CodeDescriptionPairList ChallengePhraseTypes
        {
            get { return Pairs("", "", "MMN", "Mother's maiden name", "PET", "Name of your first pet", "CTY", "City of birth"); } 
        }

        /// <summary>A blank entry, then every country on file by description.</summary>
        public CodeDescriptionPairList Countries
        {
            get
            {
                var list = Pairs("", "");
                var countries = new RefCountryCollection(new BusinessObjectFactory());
                countries.ApplySort("RN_Desc", System.ComponentModel.ListSortDirection.Ascending);
                foreach (var country in countries)
                    list.AddPair(country.Code, country.Description);
                return list;
            }
        }

        static CodeDescriptionPairList Pairs(params string[] codesAndDescriptions)
        {
            var list = new CodeDescriptionPairList();
            for (var i = 0; i < codesAndDescriptions.Length; i += 2)
                list.AddPair(codesAndDescriptions[i], codesAndDescriptions[i + 1]);
            return list;
        }

        public static T LoadByEmail<T>(BusinessObjectFactory factory, string emailAddress) where T : HRJobApplicant, new()
        {
            return string.IsNullOrEmpty(emailAddress) ? null : factory.LoadTop1<T>(new ZQuery(new ColumnSchema("HA_EmailAddress"), emailAddress.Trim()));
        }

        public bool PasswordMatches(string password)
        {
            return !HA_Password.IsEmpty && HA_Password == Utilities.HashPassword(password);
        }

        public void SetPassword(string password)
        {
            Password = password;
            HA_Password = Utilities.HashPassword(password);
        }

        /// <summary>Sets a new random password of ten letters and digits.</summary>
        public void SetNewPassword()
        {
            const string chars = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var bytes = new byte[10];
            using (var random = System.Security.Cryptography.RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            SetPassword(new string(bytes.Select(b => chars[b % chars.Length]).ToArray()));
        }

        string IPasswordEmailSource.EmailAddress { get { return HA_EmailAddress; } }
        string IPasswordEmailSource.FullName { get { return HA_FullName; } }

        /// <summary>Full name and a valid, unused e-mail address are required; listed codes must be on their lists.</summary>
        protected override void RunPreSaveValidationCore()
        {
            MandatoryValidation.CheckEntered(GetZPropertyInfo("HA_FullName"));
            MandatoryValidation.CheckEntered(GetZPropertyInfo("HA_EmailAddress"));
            foreach (var name in new[] { "HA_Gender", "HA_CountryCode", "HA_NationalityCode", "HA_ChallengePhraseType" })
                ListValidation.ErrorIfInvalidCode(GetZPropertyInfo(name));
            if (HA_EmailAddress.IsEmpty)
                return;
            try
            {
                new MailAddress(HA_EmailAddress);
            }
            catch (FormatException)
            {
                AddError("HA_EmailAddress", "Enter a valid e-mail address.");
            }
            var other = LoadByEmail<HRJobApplicant>(new BusinessObjectFactory(), HA_EmailAddress);
            if (other != null && other.PK != PK)
                AddError("HA_EmailAddress", "An account with this e-mail address already exists.");
        }
    }

    /// <summary>A skill; an accreditation where its category (HS_Category) is ACC. An empty country means every country.</summary>
    [Table("JobSkill", "HS")]
    public class JobSkill : BusinessObject
    {
        public ZString HS_Code { get => Get<ZString>(); set => Set(value); }
        public ZString HS_SkillDescription { get => Get<ZString>(); set => Set(value); }
        public ZString HS_Category { get => Get<ZString>(); set => Set(value); }
        public ZString HS_CountryCode { get => Get<ZString>(); set => Set(value); }
    }

    /// <summary>Training material of a skill: a video (VID) or a document (PDF) at HM_Url.</summary>
    [Table("JobSkillMaterial", "HM")]
    public class JobSkillMaterial : BusinessObject
    {
        public ZGuid HM_HS { get => Get<ZGuid>(); set => Set(value); }
        public ZString HM_Description { get => Get<ZString>(); set => Set(value); }
        public ZString HM_Url { get => Get<ZString>(); set => Set(value); }

        public ZString Type { get => Get<ZString>("HM_Type"); set => Set(value, "HM_Type"); }

        public MaterialLookups Lookups { get { return new MaterialLookups(); } }

        public class MaterialLookups
        {
            public CodeDescriptionPairList Types
            {
                get
                {
                    var list = new CodeDescriptionPairList();
                    list.AddPair("VID", "Video");
                    list.AddPair("PDF", "Document");
                    return list;
                }
            }
        }
    }

    /// <summary>
    /// An online test of a skill, taken at HT_TestUrl. A failed certifiable test may be taken again
    /// HT_LockoutDays after the attempt; a test that is not certifiable may not.
    /// </summary>
    [Table("HRJobSkillTest", "HT")]
    public class AutoHRJobSkillTest : BusinessObject
    {
        public ZGuid HT_HS { get => Get<ZGuid>(); set => Set(value); }
        public ZString HT_TestName { get => Get<ZString>(); set => Set(value); }
        public ZString HT_TestDetail { get => Get<ZString>(); set => Set(value); }
        public decimal HT_PassMark { get => Get<decimal>(); set => Set(value); }
        public bool HT_IsCertifiable { get => Get<bool>(); set => Set(value); }
        public int HT_LockoutDays { get => Get<int>(); set => Set(value); }
        public ZString HT_TestUrl { get => Get<ZString>(); set => Set(value); }

        public bool IsCertifiable { get { return HT_IsCertifiable; } }
        public int LockoutDays { get { return HT_LockoutDays; } }

        public JobSkill JobSkill { get { return Reference<JobSkill>("HT_HS"); } }
    }

    /// <summary>One attempt of an applicant (H3_HA) at a skill test (H3_HT), with its status and rating in per cent.</summary>
    [Table("HRJobApplicantSkillRatingTest", "H3")]
    public class HRJobApplicantSkillRatingTest : BusinessObject
    {
        public enum StatusEnum
        {
            Selected,
            Booked,
            InProgress,
            Marked,
            Pass,
            Fail
        }

        public ZGuid H3_HA { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid H3_HT { get => Get<ZGuid>(); set => Set(value); }
        public StatusEnum H3_Status { get => Get<StatusEnum>(); set => Set(value); }
        public decimal H3_SkillTestRating { get => Get<decimal>(); set => Set(value); }
        public ZDateTime H3_CompletionDate { get => Get<ZDateTime>(); set => Set(value); }

        public StatusEnum StatusAsEnum { get { return H3_Status; } }
        public string Status { get { return IsInDatabase ? ZPropertyInfo.Words(H3_Status.ToString()) : ""; } }
        public ZDateTime CompletionDate { get { return H3_CompletionDate; } }

        public AutoHRJobSkillTest SkillTest { get { return Reference<AutoHRJobSkillTest>("H3_HT"); } }
        public ZString TestName { get { return SkillTest == null ? ZString.Empty : SkillTest.HT_TestName; } }

        /// <summary>Whether the test may be taken again: certifiable, and the lockout days since completion are over.</summary>
        public bool CanResitTest
        {
            get
            {
                var test = SkillTest;
                return test != null && test.IsCertifiable && (CompletionDate.IsEmpty || CompletionDate.AddDays(test.LockoutDays).ToDateTime() <= DateTime.Now);
            }
        }
    }

    /// <summary>Sends a new password to the applicant with the e-mail address entered.</summary>
    public class PasswordResetterBizO : BusinessObject
    {
        public PasswordResetterBizO(BusinessObjectFactory factory)
        {
            Factory = factory;
        }

        public ZString EmailAddress { get => Get<ZString>(); set => Set(value); }

        /// <summary>False when no applicant has the address; else saves and mails a new password.</summary>
        public bool ResetPassword<T>() where T : HRJobApplicant, new()
        {
            var applicant = HRJobApplicant.LoadByEmail<T>(Factory, EmailAddress);
            if (applicant == null)
                return false;
            applicant.SetNewPassword();
            Factory.Save();
            new ContactPasswordEmail(applicant).SendEmail();
            return true;
        }
    }
}
