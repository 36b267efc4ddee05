namespace Enterprise.Certification.Web
{
	public partial class AllAssessments
	{
		protected global::Enterprise.Certification.Web.ExaminationListUserControl ExaminationListUserControl1;
		protected global::Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource AssessmentsDataSource;
	}
}
