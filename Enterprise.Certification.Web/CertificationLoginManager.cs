/*
 * Extends the login model with a required two-letter country choice. The CountryCode setter stores
 * the value as a non-persistent property and validates it again unless validation is suspended;
 * pre-save validation checks it once more. The allowed values come from CountryCodes, which is
 * built once per instance. That list holds a prompt, a fixed set of common countries, a global
 * "##" entry and then every reference country sorted by description, with blank-coded separators
 * between the groups. Country lookups use their own factory, created when first needed.
 */
using System.Collections.Generic;
using Enterprise.ZArchitecture.Web.GUI;
using CargoWise.Types;
using Enterprise.ZArchitecture.Core;
using CargoWise.EntityFramework;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Schema;
using System.ComponentModel;
using CargoWise.ComponentModel;

namespace Enterprise.Certification.Web
{
    public class CertificationLoginManager : LoginManager
    {
        #region Schema

        public new class Schema : LoginManager.Schema
        {
            public const string CountryCode = "CountryCode";
        }

        #endregion

        /// <summary>
        /// Code for the global entry. Login does not copy this code into the site user's country
        /// code.
        /// </summary>
        public const string GlobalCountryCode = "##";

        private CodeDescriptionPairList countryCodes;
        private BusinessObjectFactory countryFactory;

        private ZString countryCode;

        protected override int Password_MaxLength
        {
            get { return 128; }
        }

        /// <summary>
        /// MaxLength(2) fits the two-letter codes and "##". The List attribute refers by name to
        /// CountryCodes, the list built below.
        /// </summary>
        [MaxLength(2)]
        [CargoWise.ComponentModel.List("CountryCodes")]
        public ZString CountryCode
        {
            get { return countryCode; }
            set
            {
                // Skipping equal values avoids marking the property changed and running validation
                // again for an assignment that changes nothing.
                if (countryCode != value)
                {
                    SetNonPersistentPropertyValue(CountryCodeInfo, ref countryCode, value);
                    
                    // While validation is suspended the check is skipped here, but
                    // RunPreSaveValidationCore still runs it before saving.
                    if (!IsValidationSuspended)
                        ValidateCountryCode();
                }
            }
        }

        public ZPropertyInfo CountryCodeInfo
        {
            get { return GetZPropertyInfo("CountryCode"); }
        }

        #region Country Codes

        public CodeDescriptionPairList CountryCodes
        {
            get
            {
                // The list is built on first read and kept for the life of this instance, so later
                // reads do not query countries again.
                if (countryCodes == null)
                {
                    countryCodes = new CodeDescriptionPairList();
                    // The prompt and each separator carry the empty code, so none of them counts
                    // as a real selection.
                    countryCodes.AddPair("", Res.Get(C.Blank_Select_a_country)); // "Please select a country"
                    countryCodes.AddPair("", "------------------------------");

                    // Each common code is looked up separately to get its name. A code with no
                    // reference row gets an empty description.
                    foreach (var code in CommonCountryCodes)
                        countryCodes.AddPair(code, GetCountryName(code));

                    countryCodes.AddPair("", "------------------------------");
                    countryCodes.AddPair(GlobalCountryCode, Res.Get(C.System_Global));
                    countryCodes.AddPair("", "------------------------------");

                    // Other Countries list
                    var countryList = new RefCountryCollection(CountryFactory);
                    // Sorting by description in ascending order makes the long list read
                    // alphabetically by name.
                    countryList.ApplySort(RefCountrySchema.RN_Desc.Name, ListSortDirection.Ascending);

                    foreach (var country in countryList)
                        countryCodes.AddPair(country.Code, country.Description);
                }

                return countryCodes;
            }
        }

        private string GetCountryName(string code)
        {
            RefCountry country = RefCountry.LoadFromCountryCode(CountryFactory, code);
            // A country that is not found yields an empty string rather than null, so AddPair
            // always receives text.
            return country != null ? country.Description : ZString.Empty;
        }

        private IEnumerable<string> CommonCountryCodes
        {
            get
            {
                yield return "AU";
                yield return "CA";
                yield return "CN";
                yield return "HK";
                yield return "MY";
                yield return "NZ";
                yield return "SG";
                yield return "ZA";
                yield return "AE";
                yield return "GB";
                yield return "US";
            }
        }

        private void ValidateCountryCode()
        {
            // Notifications are cleared first so that results from an earlier value do not pile up
            // with the new result.
            CountryCodeInfo.ClearAllNotifications();

            // Two checks run: a value must be entered, and it must be one of the codes in the
            // list.
            MandatoryValidation.CheckEntered(CountryCodeInfo);
            ListValidation.ErrorIfInvalidCode(CountryCodeInfo);
        }

        protected override void RunPreSaveValidationCore()
        {
            // The base checks run first and the country check runs after them, so saving also
            // catches a country that was set while validation was suspended.
            base.RunPreSaveValidationCore();
            ValidateCountryCode();
        }

        #endregion

        #region Country Factory

        private BusinessObjectFactory CountryFactory
        {
            // Created on first use and reused for every later country lookup.
            get { return countryFactory ?? (countryFactory = new BusinessObjectFactory()); }
        }

        #endregion
    }
}
