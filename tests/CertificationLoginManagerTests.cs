/*
 * Checks CertificationLoginManager's country list and country validation. The constructor creates
 * a fresh database for each test and saves four countries out of description order, so the tail of
 * the list shows its sorting.
 */
using System.Linq;
using CargoWise.EntityFramework;
using Enterprise.Certification.Web;
using Enterprise.MasterFiles.Business;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The login form's country list and country check, through CertificationLoginManager.</summary>
    public class CertificationLoginManagerTests
    {
        readonly CertificationLoginManager manager = new CertificationLoginManager();

        public CertificationLoginManagerTests()
        {
            TestDatabase.Create();
            var factory = new BusinessObjectFactory();
            foreach (var pair in new[] { "US:United States", "FR:France", "AU:Australia", "DE:Germany" })
            {
                var country = factory.New<RefCountry>();
                country.RN_Code = pair.Split(':')[0];
                country.RN_Desc = pair.Split(':')[1];
            }
            factory.Save();
        }

        [Fact]
        public void CountryList_BlankCommonGlobalThenAllByDescription()
        {
            var pairs = manager.CountryCodes.ToList();
            // The list opens with two blank-code entries, the first carrying the select prompt.
            Assert.Equal(new[] { "", "" }, pairs.Take(2).Select(p => p.Code));
            Assert.Equal("Please select a country", pairs[0].Description);
            var common = pairs.Skip(2).Take(11).ToList();
            Assert.Equal(new[] { "AU", "CA", "CN", "HK", "MY", "NZ", "SG", "ZA", "AE", "GB", "US" }, common.Select(p => p.Code));
            Assert.Equal("Australia", common[0].Description);
            // CA is in the fixed common list but not seeded, so its description comes out empty.
            Assert.Equal("", common[1].Description);
            Assert.Equal("United States", common[10].Description);
            // After the thirteen leading entries come a blank, the ## Global entry and another
            // blank.
            Assert.Equal(new[] { "", "##", "" }, pairs.Skip(13).Take(3).Select(p => p.Code));
            Assert.Equal("Global", pairs[14].Description);
            Assert.Equal(new[] { "Australia", "France", "Germany", "United States" }, pairs.Skip(16).Select(p => p.Description));
        }

        [Fact]
        public void CountryValidation_EmptyAndUnknownGiveMessages_GlobalPasses()
        {
            manager.UserName = "a@example.com";
            manager.Password = "secret";
            manager.IsCompanyCodeRequired = false;
            // With no country chosen, validation fails and the error sits on CountryCode.
            Assert.False(manager.Validate());
            Assert.NotEmpty(manager.GetErrors(CertificationLoginManager.Schema.CountryCode));

            manager.CountryCode = "XX";
            Assert.NotEmpty(manager.GetErrors(CertificationLoginManager.Schema.CountryCode));

            // The global code passes although no RefCountry row has it.
            manager.CountryCode = CertificationLoginManager.GlobalCountryCode;
            Assert.Empty(manager.GetErrors(CertificationLoginManager.Schema.CountryCode));
            Assert.True(manager.Validate());
        }
    }
}
