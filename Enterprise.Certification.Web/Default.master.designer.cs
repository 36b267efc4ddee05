namespace Enterprise.Certification.Web
{
	public partial class DefaultMaster
	{
		protected global::System.Web.UI.WebControls.ContentPlaceHolder DefaultHead;
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl HeaderPanel;
		protected global::System.Web.UI.WebControls.HyperLink LogoImage;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder DefaultPlaceHolder;
	}
}
