namespace Enterprise.Certification.Web
{
	public partial class AllSkillTests
	{
		protected global::Enterprise.Certification.Web.ExaminationListUserControl ExaminationListUserControl1;
		protected global::Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource SkillTestsDataSource;
	}
}
