/*
 * Supplies a rating test record, chosen by the GUID in the "PK" query parameter, as this page's
 * data source. A missing, unparsable or unknown key yields the factory's null object instead of
 * null, so the page always receives an instance.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CargoWise.Types;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using Enterprise.Recruiter.Business;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using CargoWise.EntityFramework;

namespace Enterprise.Certification.Web
{
    public class ExamDetail : AuthorizedBasePage
    {
        #region Public Fields

        /// <summary>
        /// Represents the database primary key of the aptitude test instance to be rated externally
        /// </summary>
        public const string RatingTestKey = "PK";

        #endregion

        protected override BusinessObject GetNewDataSource()
        {
            HRJobApplicantSkillRatingTest result = null;

            string primaryKeyString = Request.QueryString[RatingTestKey];
            ZGuid primaryKey;

            // Both checks guard the load. For example, "?PK=abc" fails TryParse and skips the
            // database lookup.
            if(!string.IsNullOrEmpty(primaryKeyString) && ZGuid.TryParse(primaryKeyString, out primaryKey))
            {
                result = Factory.Load<HRJobApplicantSkillRatingTest>( primaryKey );
            }

            if(result == null)
            {
                // Reached when the key was absent or bad, or when no record matched the parsed
                // key.
                result = Factory.GetNull<HRJobApplicantSkillRatingTest>();
            }

            return result;
        }
	}
}
