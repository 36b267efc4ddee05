namespace Enterprise.Certification.Web
{
	public partial class Register
	{
		protected global::Enterprise.Certification.Web.EditProfileUserControl EditProfileUserControl1;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl OnSavedMessage;
	}
}
