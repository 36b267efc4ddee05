/*
 * Carries a company's name with a branch's phone and postal address, either left blank or copied
 * from a GlbBranch and its related company and home port.
 */
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Enterprise.MasterFiles.Business;

namespace Enterprise.LocalTransport.Mobile.WebService
{
    /// <summary>
    /// Summary description for CompanyInfo
    /// </summary>
    public class CompanyInfo
    {
        /// <summary>
        /// The parameterless constructor leaves every property null, unlike CodeDescription, which
        /// starts with empty strings.
        /// </summary>
        public CompanyInfo()
        {
        }

        /// <summary>
        /// Reads through Company and HomePort.CountryCode, so the branch must have both loaded or
        /// this throws a NullReferenceException.
        /// </summary>
        public CompanyInfo(GlbBranch branch)
        {
            // Name is the company's name, not the branch's, while phone and address below come
            // from the branch itself.
            Name = branch.Company.GC_Name;
            Phone = branch.GB_Phone;
            Address1 = branch.GB_Address1;
            Address2 = branch.GB_Address2;
            City = branch.GB_City;
            State = branch.GB_State;
            Postcode = branch.GB_PostCode;
            // Country holds the country code's Description text, not the code value.
            Country = branch.HomePort.CountryCode.Description;
        }
        
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
    }
}
