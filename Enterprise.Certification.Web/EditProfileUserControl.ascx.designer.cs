namespace Enterprise.Certification.Web
{
	public partial class EditProfileUserControl
	{
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox TitleTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox FullNameTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox NameSuffixTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZDateEdit DobDateEdit;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZDropDownList GenderDropDown;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox Address1TextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox Address2TextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox CityTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox StateTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox PostcodeTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZDropDownList CountryDropDown;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox EmailTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox MobileTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox HomeTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox FaxTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox WorkTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox ExtensionTextBox;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZDropDownList ChallengePhraseTypeDropDown;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZTextBox ChallengePhrase;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZDropDownList NationalityDropDown;
		protected global::Enterprise.ZArchitecture.Web.GUI.WebControls.ZButton SaveButton;
	}
}
