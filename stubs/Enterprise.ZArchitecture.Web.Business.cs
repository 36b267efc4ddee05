// Replacement written for this project: the user of a web session.
using CargoWise.EntityFramework;
using CargoWise.Types;

namespace Enterprise.ZArchitecture.Web.Business
{
    /// <summary>The user of one session (ZGlobal.SiteUser): signed in or not, and who.</summary>
    public class WebUser
    {
        /// <summary>The signed-in user's record; for the support user, an empty one (no key).</summary>
        public BusinessObject LoggedInUser { get; private set; }

        public bool IsLoggedIn { get { return LoggedInUser != null; } }

        /// <summary>True for the support user, who has no record of their own.</summary>
        public bool IsSuperUser { get; private set; }

        public string RelatedOrgCode { get; private set; }

        public ZGuid RelatedContactPK { get; private set; }

        /// <summary>The organisation and contact that the user came from (an e-mail referral).</summary>
        public void SetRelatedContact(string orgCode, ZGuid contactPK)
        {
            RelatedOrgCode = orgCode;
            RelatedContactPK = contactPK;
        }

        internal void SignIn(BusinessObject user, bool isSuperUser)
        {
            LoggedInUser = user;
            IsSuperUser = isSuperUser;
        }
    }
}
