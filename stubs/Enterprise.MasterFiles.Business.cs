// Replacement written for this project: the master file business objects (staff, groups,
// companies, branches, departments, places, countries, organisations and their contacts), and the
// e-mail that sends a contact their password.
using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.ZArchitecture.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Schema;

namespace Enterprise.MasterFiles.Business
{
    [Table("GlbStaff", "GS")]
    public class GlbStaff : BusinessObject
    {
        public ZString GS_Code { get => Get<ZString>(); set => Set(value); }
        public ZString GS_LoginName { get => Get<ZString>(); set => Set(value); }
        public ZString GS_FullName { get => Get<ZString>(); set => Set(value); }
        public bool GS_IsActive { get => Get<bool>(); set => Set(value); }
        public ZGuid GS_GE_HomeDepartment { get => Get<ZGuid>(); set => Set(value); }
        public ZString GS_Password { get => Get<ZString>(); set => Set(value); }

        /// <summary>Stores the hash of the password; the password itself is not kept.</summary>
        public string StaffPlainTextPassword
        {
            set { GS_Password = Utilities.HashPassword(value); }
        }

        public bool PasswordMatches(string password)
        {
            return !GS_Password.IsEmpty && GS_Password == Utilities.HashPassword(password);
        }

        public StaffGroups Groups { get { return new StaffGroups(this); } }

        protected internal override void OnCreated()
        {
            GS_IsActive = true;
        }
    }

    /// <summary>The groups a staff member belongs to, through GlbGroupLink.</summary>
    public class StaffGroups
    {
        readonly GlbStaff staff;

        internal StaffGroups(GlbStaff staff)
        {
            this.staff = staff;
        }

        public void Add(GlbGroup group)
        {
            var link = staff.Factory.New<GlbGroupLink>();
            link.GK_GS = staff.PK;
            link.GK_GG = group.PK;
        }
    }

    [Table("GlbGroup", "GG")]
    public class GlbGroup : BusinessObject
    {
        public ZString GG_Code { get => Get<ZString>(); set => Set(value); }
        public ZString GG_Desc { get => Get<ZString>(); set => Set(value); }
    }

    [Table("GlbGroupLink", "GK")]
    public class GlbGroupLink : BusinessObject
    {
        public ZGuid GK_GG { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid GK_GS { get => Get<ZGuid>(); set => Set(value); }
    }

    [Table("GlbCompany", "GC")]
    public class GlbCompany : BusinessObject
    {
        public ZString GC_Code { get => Get<ZString>(); set => Set(value); }
        public ZString GC_Name { get => Get<ZString>(); set => Set(value); }
    }

    [Table("GlbBranch", "GB")]
    public class GlbBranch : BusinessObject
    {
        public ZString GB_Code { get => Get<ZString>(); set => Set(value); }
        public ZString GB_BranchName { get => Get<ZString>(); set => Set(value); }
        public ZGuid GB_GC { get => Get<ZGuid>(); set => Set(value); }
        public bool GB_IsActive { get => Get<bool>(); set => Set(value); }
        public ZString GB_Phone { get => Get<ZString>(); set => Set(value); }
        public ZString GB_Address1 { get => Get<ZString>(); set => Set(value); }
        public ZString GB_Address2 { get => Get<ZString>(); set => Set(value); }
        public ZString GB_City { get => Get<ZString>(); set => Set(value); }
        public ZString GB_State { get => Get<ZString>(); set => Set(value); }
        public ZString GB_PostCode { get => Get<ZString>(); set => Set(value); }
        public ZString GB_RL_NKHomePort { get => Get<ZString>(); set => Set(value); }

        public GlbCompany Company { get { return Reference<GlbCompany>("GB_GC"); } }

        public RefUNLOCO HomePort { get { return ReferenceByCode<RefUNLOCO>(RefUNLOCOSchema.RL_Code, "GB_RL_NKHomePort"); } }

        protected internal override void OnCreated()
        {
            GB_IsActive = true;
        }
    }

    [Table("GlbDepartment", "GE")]
    public class GlbDepartment : BusinessObject
    {
        public ZString GE_Code { get => Get<ZString>(); set => Set(value); }
        public ZString GE_Desc { get => Get<ZString>(); set => Set(value); }
        public bool GE_IsActive { get => Get<bool>(); set => Set(value); }

        protected internal override void OnCreated()
        {
            GE_IsActive = true;
        }
    }

    /// <summary>A place (UN/LOCODE). RL_TimeZone holds its time zone id; empty means UTC.</summary>
    [Table("RefUNLOCO", "RL")]
    public class RefUNLOCO : BusinessObject
    {
        public ZString RL_Code { get => Get<ZString>(); set => Set(value); }
        public ZString RL_PortName { get => Get<ZString>(); set => Set(value); }
        public ZString RL_RN_NKCountryCode { get => Get<ZString>(); set => Set(value); }
        public ZString RL_TimeZone { get => Get<ZString>(); set => Set(value); }

        public RefCountry CountryCode { get { return ReferenceByCode<RefCountry>(RefCountrySchema.RN_Code, "RL_RN_NKCountryCode"); } }

        /// <summary>The time now at this place.</summary>
        public ZDateTime LocationDateTime
        {
            get
            {
                var zone = RL_TimeZone.IsEmpty ? TimeZoneInfo.Utc : TimeZoneInfo.FindSystemTimeZoneById(RL_TimeZone);
                return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);
            }
        }
    }

    [Table("RefCountry", "RN")]
    public class RefCountry : BusinessObject
    {
        public ZString RN_Code { get => Get<ZString>(); set => Set(value); }
        public ZString RN_Desc { get => Get<ZString>(); set => Set(value); }

        public ZString Code { get { return RN_Code; } }
        public ZString Description { get { return RN_Desc; } }

        /// <summary>The country of the code, or null.</summary>
        public static RefCountry LoadFromCountryCode(BusinessObjectFactory factory, string code)
        {
            return string.IsNullOrEmpty(code) ? null : factory.LoadTop1<RefCountry>(new ZQuery(RefCountrySchema.RN_Code, code));
        }
    }

    /// <summary>Every country on file.</summary>
    public class RefCountryCollection : BusinessObjectList<RefCountry>
    {
        public RefCountryCollection(BusinessObjectFactory factory) : base(factory.Load<RefCountry>(new ZQuery())) { }
    }

    [Table("OrgHeader", "OH")]
    public class OrgHeader : BusinessObject
    {
        public ZString OH_Code { get => Get<ZString>(); set => Set(value); }
        public ZString OH_FullName { get => Get<ZString>(); set => Set(value); }
    }

    /// <summary>A person at an organisation (OC_OH), with an e-mail address.</summary>
    [Table("OrgContact", "OC")]
    public class OrgContact : BusinessObject
    {
        public ZGuid OC_OH { get => Get<ZGuid>(); set => Set(value); }
        public ZString OC_ContactName { get => Get<ZString>(); set => Set(value); }
        public ZString OC_Email { get => Get<ZString>(); set => Set(value); }
    }

    /// <summary>Whose password an e-mail sends: the record (its key and factory), its address, name and new password.</summary>
    public interface IPasswordEmailSource
    {
        BusinessObjectFactory Factory { get; }
        ZGuid PK { get; }
        string EmailAddress { get; }
        string FullName { get; }
        string Password { get; }
    }

    /// <summary>
    /// Sends the user name (the e-mail address) and password to the source's address, then by
    /// default adds a note (StmNote) to the source's record and saves its factory.
    /// </summary>
    public class ContactPasswordEmail
    {
        readonly IPasswordEmailSource source;

        public ContactPasswordEmail(IPasswordEmailSource source)
        {
            this.source = source;
            ShouldSaveBizOFactoryOnSent = true;
            ShouldAddNoteAndEvent = true;
        }

        public bool ShouldSaveBizOFactoryOnSent { get; set; }
        public bool ShouldAddNoteAndEvent { get; set; }

        public void SendEmail()
        {
            Mailer.Send(source.EmailAddress, "Your login details", string.Format(
                "Dear {0},\r\n\r\nYour user name is: {1}\r\nYour password is: {2}\r\n", source.FullName, source.EmailAddress, source.Password), false);
            if (ShouldAddNoteAndEvent)
            {
                var note = source.Factory.New<StmNote>();
                note.ST_ParentID = source.PK;
                note.ST_Description = "Password Email";
                note.ST_NoteData = string.Format("Login details e-mailed to {0} on {1:yyyy-MM-dd HH:mm:ss} UTC.", source.EmailAddress, DateTime.UtcNow);
            }
            if (ShouldSaveBizOFactoryOnSent)
                source.Factory.Save();
        }
    }

    /// <summary>
    /// Sends mail through SmtpClient as the site's configuration (system.net/mailSettings/smtp) says.
    /// Mono's SmtpClient reads only the host from it, so the pickup folder is applied here; a relative
    /// folder is taken from the application's root, and made when missing.
    /// </summary>
    internal static class Mailer
    {
        internal static void Send(string to, string subject, string body, bool isHtml)
        {
            var smtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            var from = smtp == null || string.IsNullOrEmpty(smtp.From) ? "certification@localhost" : smtp.From;
            using (var message = new MailMessage(from, to, subject, body) { IsBodyHtml = isHtml })
            using (var client = new SmtpClient())
            {
                if (smtp != null && smtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
                    Directory.CreateDirectory(client.PickupDirectoryLocation);
                }
                client.Send(message);
            }
        }
    }
}
