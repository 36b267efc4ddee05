namespace Enterprise.Certification.Web
{
	public partial class ResetPassword
	{
		protected global::System.Web.UI.HtmlControls.HtmlTable ResetPasswordTable;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox EmailTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZButton ResetButton;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow InvalidEmailRow;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl PasswordResetMessage;
	}
}
