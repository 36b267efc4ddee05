namespace Enterprise.Certification.Web
{
	public partial class CertificationsWithRelatedTestsUserControl
	{
		protected global::Enterprise.Certification.Web.CertificationListUserControl CertificationListUserControl1;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow TrainingMaterialsHeader;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow TrainingMaterialsGridContainer;
		protected global::System.Web.UI.WebControls.GridView TrainingMaterialsGridView;
		protected global::Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource RelatedTrainingMaterials;
		protected global::Enterprise.Certification.Web.ExaminationListUserControl ExaminationListUserControl1;
		protected global::Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource RelatedTestsDataSource;
	}
}
