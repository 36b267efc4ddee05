/*
 * Calls LocalTransportService in process against a fresh database for every test. The constructor
 * saves a country, a port, a company, a branch with contact details and a BRN department. It then
 * lets TestData add a driver group, driver, run sheet, cartage job and leg on the same factory and
 * saves again. key is TestData's key with its ClientLoginKey filled in, and every call except the
 * rejection cases passes it. Tests change rows through the shared factory and save before calling
 * the service, which reads them back from the database; rejections surface as SoapException whose
 * message is the ExceptionActor name.
 */
using System;
using System.Linq;
using System.Web.Services.Protocols;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Freight.Common.Business;
using Enterprise.Freight.LocalCartage.Business;
using Enterprise.LocalTransport.Mobile.WebService;
using Enterprise.LocalTransport.Mobile.WebService.TestFiles;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Business;
using Enterprise.ZArchitecture.Environment;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The service's jobs, called on LocalTransportService with the first commit's TestData.</summary>
    public class LocalTransportServiceTests
    {
        readonly LocalTransportService service = new LocalTransportService();
        /// <summary>
        /// TestData's objects live in this factory, so a test's changes reach the service only
        /// after factory.Save.
        /// </summary>
        readonly BusinessObjectFactory factory = new BusinessObjectFactory();
        readonly GlbCompany company;
        readonly GlbBranch branch;
        readonly TestData data;
        readonly AccessKey key;

        public LocalTransportServiceTests()
        {
            TestDatabase.Create();
            var country = factory.New<RefCountry>();
            country.RN_Code = "AU";
            country.RN_Desc = "Australia";
            var port = factory.New<RefUNLOCO>();
            port.RL_Code = "AUSYD";
            port.RL_RN_NKCountryCode = "AU";
            company = factory.New<GlbCompany>();
            company.GC_Name = "Acme Transport";
            branch = factory.New<GlbBranch>();
            branch.GB_Code = "SYD";
            branch.GB_BranchName = "Sydney";
            branch.GB_GC = company.PK;
            branch.GB_Phone = "02 9999 0000";
            branch.GB_Address1 = "1 Wharf Rd";
            branch.GB_City = "Sydney";
            branch.GB_RL_NKHomePort = "AUSYD";
            factory.New<GlbDepartment>().GE_Code = "BRN";
            factory.Save();

            data = new TestData(factory);
            factory.Save();
            key = data.Key;
            key.ClientLoginKey = data.ClientLoginKey;
        }

        /// <summary>
        /// Single fails unless the driver has exactly one leg, which holds for the data as seeded.
        /// </summary>
        WebLeg OnlyLeg()
        {
            return service.GetLegs(data.Driver1.PK, key).WebLegList.Single();
        }

        [Fact]
        public void HelloWorldAndSystemVersion()
        {
            Assert.True(service.HelloWorld("hi"));
            Assert.Equal("17", service.GetSystemVersion());
        }

        [Fact]
        public void GetBranchesListsActiveBranchesByName()
        {
            var other = factory.New<GlbBranch>();
            other.GB_BranchName = "Adelaide";
            other.GB_GC = company.PK;
            var closed = factory.New<GlbBranch>();
            closed.GB_BranchName = "Brisbane";
            closed.GB_GC = company.PK;
            closed.GB_IsActive = false;
            factory.Save();

            var branches = service.GetBranches();

            // Only active branches come back, sorted by name: Adelaide before Sydney, with
            // Brisbane left out.
            Assert.Equal(new[] { "Adelaide", "Sydney" }, branches.Select(b => b.Description));
            Assert.Equal("SYD", branches[1].Code);
            Assert.Equal(company.PK.ToGuid(), branches[1].RelatedEntityPK);
        }

        [Fact]
        public void GetDriversListsTheCompanysDriversGroup()
        {
            // While the company has no drivers group set in the registry, no drivers are listed.
            Assert.Empty(service.GetDrivers());

            // Setting the company's drivers group to TestData's group lists that group's one
            // driver.
            new RawDataRegistry().LocalCartageDriversGroup.SetValue(company.PK, Guid.Empty, Guid.Empty, data.DriverGroup.PK);
            var drivers = service.GetDrivers();

            var driver = drivers.Single();
            Assert.Equal("Bob Smith", driver.Description);
            Assert.Equal(data.Driver1.PK.ToGuid(), driver.PK);
            Assert.Equal(company.PK.ToGuid(), driver.RelatedEntityPK);
        }

        [Fact]
        public void GetCompanyInfoGivesTheBranchsCompany()
        {
            // The branch key leads to its company; name, phone and address come from the seeded
            // rows, and the country description comes from AU's RefCountry.
            var response = service.GetCompanyInfo(branch.PK, key);

            Assert.Equal("Acme Transport", response.Info.Name);
            Assert.Equal("02 9999 0000", response.Info.Phone);
            Assert.Equal("1 Wharf Rd", response.Info.Address1);
            Assert.Equal("Australia", response.Info.Country);
            Assert.Equal(data.ClientLoginKey, response.ClientLoginKey);
        }

        [Fact]
        public void GetLegsFillsLooseAndContainerLegs()
        {
            data.Cartage.JJ_ConsignmentID = "C0001";
            data.Cartage.JJ_GoodsDescription = "Pallets";
            var client = factory.New<OrgHeader>();
            client.OH_FullName = "Client Pty";
            data.Cartage.JJ_OH_Client = client.PK;
            data.Move.EW_BookedWeight = 12.500m;
            var note = data.Cartage.Notes.AddNew();
            note.ST_Description = "Handling Instructions";
            // Handling notes are trimmed and empty ones skipped, then joined with CRLF: " Fragile
            // ", a note with no text and "Keep dry" give "Fragile\r\nKeep dry".
            note.ST_NoteData = " Fragile ";
            data.Cartage.Notes.AddNew().ST_Description = "Handling Instructions";
            data.Cartage.Notes.AddNew().ST_Description = "Handling Instructions";
            data.Cartage.Notes.Last().ST_NoteData = "Keep dry";
            var pickup = factory.New<JobDocAddress>();
            pickup.E2_CompanyName = "Supplier Ltd";
            pickup.E2_Address1 = "2 Dock St";
            pickup.E2_City = "Botany";
            pickup.E2_AddressType = DocAddressType.Supplier;
            data.Leg.JU_E2_PickupFrom = pickup.PK;
            // Run sheet sequence 2 here and 1 on the container leg make the container leg come
            // first.
            data.Leg.JU_RunSheetSequence = 2;
            data.RunSheet.EY_DriversName = "Bob";

            var containerType = factory.New<RefContainer>();
            containerType.RC_Code = "20GP";
            var container = factory.New<JobContainer>();
            container.JC_RC = containerType.PK;
            container.JC_ContainerNum = "ABCU1234567";
            // Gross 20 minus tare 2 gives the net weight 18 reported for the container leg.
            container.JC_GrossWeight = 20;
            container.JC_TareWeight = 2;
            container.JC_ArrivalSlotReference = "SLOT9";
            var containerLeg = data.Move.CartageLegs.AddNew();
            containerLeg.JU_JC = container.PK;
            containerLeg.JU_E2_PickupFrom = pickup.PK;
            containerLeg.JU_EY_RunSheet = data.RunSheet.PK;
            containerLeg.JU_RunSheetSequence = 1;
            factory.Save();

            var legs = service.GetLegs(data.Driver1.PK, key).WebLegList;

            Assert.Equal(new[] { containerLeg.PK.ToGuid(), data.Leg.PK.ToGuid() }, legs.Select(l => l.LegPK));
            var loose = legs[1];
            Assert.True(loose.IsLoose);
            Assert.Equal("10", loose.Packs);
            // The booked weight 12.500 is reported without trailing zeros, as 12.5.
            Assert.Equal("12.5", loose.Weight);
            Assert.Equal("Client Pty", loose.Client);
            Assert.Equal("C0001", loose.JobNumber);
            Assert.Equal("Pallets", loose.GoodsDescription);
            Assert.Equal("Supplier Ltd", loose.PickupCompany);
            // Address parts are joined with a comma and a space; a missing delivery address gives
            // an empty string.
            Assert.Equal("2 Dock St, Botany", loose.PickupAddress);
            Assert.Equal("", loose.DeliveryCompany);
            Assert.Equal("Fragile\r\nKeep dry", loose.Handling);
            Assert.Equal("Bob", loose.DriverName);
            Assert.Equal(DateTime.MinValue, loose.PickupTimeIn);
            // A leg's hash is WebLeg.GetHashCode of the stored leg, the value GetLegs with hashes
            // compares against.
            Assert.Equal(WebLeg.GetHashCode(data.Leg), loose.Hash);
            var full = legs[0];
            Assert.False(full.IsLoose);
            Assert.Equal("ABCU1234567", full.ContainerNo);
            Assert.Equal("20GP", full.ContainerType);
            Assert.Equal("18", full.NetWeight);
            Assert.Equal("SLOT9", full.ContainerPickupSlotReference);
            // The arrival slot reference fills both slot fields of the container leg.
            Assert.Equal("SLOT9", full.PickupSlotRef);
            Assert.Equal("", full.ContainerReleaseNumber);

            // Detaching the leg from its cartage job leaves client and handling empty rather than
            // failing.
            data.Leg.JU_JJ = ZGuid.Missing;
            factory.Save();
            loose = service.GetLegs(data.Driver1.PK, key).WebLegList[1];
            Assert.Equal("", loose.Client);
            Assert.Equal("", loose.Handling);
        }

        [Fact]
        public void GetLegsWithHashesSendsOnlyChangesAndRemovals()
        {
            // Passing the hash the phone already holds means nothing changed, so the list is
            // empty.
            var current = OnlyLeg().Hash;

            Assert.Empty(service.GetLegs(data.Driver1.PK, key, current).WebLegList);

            // A hash the server does not know yields two entries: the current leg as a change, and
            // an entry carrying that hash flagged as removed from the driver.
            var changes = service.GetLegs(data.Driver1.PK, key, current + 1).WebLegList;
            Assert.Equal(2, changes.Count);
            Assert.Contains(changes, l => l.LegPK == data.Leg.PK.ToGuid() && !l.IsRemovedFromDriver);
            Assert.Contains(changes, l => l.Hash == current + 1 && l.IsRemovedFromDriver);
        }

        [Fact]
        public void GetLegsLeavesOutOtherDaysAndDrivers()
        {
            // A run sheet spanning only earlier days gives the driver no legs.
            data.RunSheet.EY_StartTime = ZDateTime.Today.AddDays(-2);
            data.RunSheet.EY_EndTime = ZDateTime.Today.AddDays(-1);
            factory.Save();
            Assert.Empty(service.GetLegs(data.Driver1.PK, key).WebLegList);

            data.RunSheet.EY_StartTime = ZDateTime.Today;
            data.RunSheet.EY_EndTime = ZDateTime.Today;
            // A run sheet for today but for another driver code also gives no legs.
            data.RunSheet.EY_GS_NKTruckDriver = "XX";
            factory.Save();
            Assert.Empty(service.GetLegs(data.Driver1.PK, key).WebLegList);
        }

        [Fact]
        public void UpdateLegSignatureStoresReplacesAndDeletes()
        {
            // A signature is stored, a second one replaces it, and an empty array removes it, so
            // it reads back as null.
            service.UpdateLegSignature(data.Leg.PK, new byte[] { 1, 2 }, key);
            Assert.Equal(new byte[] { 1, 2 }, OnlyLeg().Signature);

            service.UpdateLegSignature(data.Leg.PK, new byte[] { 3 }, key);
            Assert.Equal(new byte[] { 3 }, OnlyLeg().Signature);

            service.UpdateLegSignature(data.Leg.PK, new byte[0], key);
            Assert.Null(OnlyLeg().Signature);
        }

        [Fact]
        public void UpdateLegSignedForStatusAndTimes()
        {
            service.UpdateLegSignedFor(data.Leg.PK, "Short name", key);
            Assert.Equal("Short name", OnlyLeg().SignedBy);
            // Signed-for names longer than 25 characters are cut to 25.
            service.UpdateLegSignedFor(data.Leg.PK, new string('x', 30), key);
            Assert.Equal(new string('x', 25), OnlyLeg().SignedBy);

            service.SetWIP(data.Leg.PK, key);
            Assert.Equal("WIP", OnlyLeg().Status);
            service.SetReject(data.Leg.PK, key);
            Assert.Equal("RJ", OnlyLeg().Status);

            var time = new DateTime(2026, 12, 1, 8, 30, 15, DateTimeKind.Utc);
            // Each time kind is written offset by its own numeric value in minutes, so every field
            // gets a distinct time to check against.
            foreach (WebLegTime which in Enum.GetValues(typeof(WebLegTime)))
                service.UpdateLegTime(data.Leg.PK, which, time.AddMinutes((int)which), key);
            var leg = OnlyLeg();
            Assert.Equal(time, leg.PickupTimeIn, TimeSpan.Zero);
            Assert.Equal(time.AddMinutes(1), leg.PickupTimeOut, TimeSpan.Zero);
            Assert.Equal(time.AddMinutes(4), leg.DeliveryTimeIn, TimeSpan.Zero);
            Assert.Equal(time.AddMinutes(5), leg.DeliveryTimeOut, TimeSpan.Zero);
            // The wait point times are not part of WebLeg, so they are read from a fresh load of
            // the stored leg.
            var stored = new BusinessObjectFactory().Load<CommonCartageLeg>(data.Leg.PK);
            Assert.Equal(time.AddMinutes(2), stored.JU_WaitPointTimeIn.ToDateTime(), TimeSpan.Zero);
            Assert.Equal(time.AddMinutes(3), stored.JU_WaitPointTimeOut.ToDateTime(), TimeSpan.Zero);
        }

        [Fact]
        public void ConfirmPasswordChecksTheMobileSettingsPassword()
        {
            new RawDataRegistry().LocalTransportMobileSettingsPassword.SetValue(company.PK, Guid.Empty, Guid.Empty, "1234");

            var response = service.ConfirmPassword(data.Driver1.PK, "TOPSECRET", key);

            // A wrong password returns an empty string; the matching one returns the password
            // itself.
            Assert.Equal("", response.StringField);
            Assert.Equal(data.ClientLoginKey, response.ClientLoginKey);
            Assert.Equal("1234", service.ConfirmPassword(data.Driver1.PK, "1234", key).StringField);
        }

        /// <summary>
        /// Assert.Throws demands exactly SoapException, not a subclass, and the message must equal
        /// the actor's name.
        /// </summary>
        static void AssertRejected(ExceptionActor actor, Action call)
        {
            var fault = Assert.Throws<SoapException>(call);
            Assert.Equal(actor.ToString(), fault.Message);
        }

        [Fact]
        public void AccessKeyRejections()
        {
            // GetCompanyInfo serves as the probe; each case starts again from the valid key and
            // spoils one field.
            Action<AccessKey> call = k => service.GetCompanyInfo(branch.PK, k);
            // A different licence key is refused as a licence fault; the branch, driver and
            // password cases below are refused as bad credentials.
            var k2 = key; k2.CargowiseKey = Guid.NewGuid();
            AssertRejected(ExceptionActor.IncorrectLicence, () => call(k2));
            k2 = key; k2.Branch = Guid.Empty;
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(k2));
            k2 = key; k2.Driver = Guid.Empty;
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(k2));
            k2 = key; k2.Password = "";
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(k2));
            // A driver key that does not exist is treated like wrong credentials.
            k2 = key; k2.Driver = Guid.NewGuid();
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(k2));
            k2 = key; k2.Password = "WRONG";
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(k2));

            // Without the matching ClientLoginKey the licence check runs, and the stand-in refuses.
            AssertRejected(ExceptionActor.IncorrectLicence, () => call(data.Key));

            // With every department deleted, including the seeded BRN one, even the valid key is
            // refused for credentials.
            var departments = new BusinessObjectFactory();
            departments.Load<GlbDepartment>(new ZQuery()).ForEach(d => d.Delete());
            departments.Save();
            AssertRejected(ExceptionActor.IncorrectUserCredentials, () => call(key));
            // A rejected call leaves no driver as the current user.
            Assert.Null(Enterprise.Environment.Env.CurrentUser);
        }
    }
}
