namespace Enterprise.Certification.Web
{
    public partial class NoAuthorizationMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder NoAuthorizationHead;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder NoAuthorizationPlaceHolder;
    }
}
