namespace Enterprise.Certification.Web
{
	public partial class CertificationListUserControl
	{
		public global::Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource CertificationsDataSource;
		protected global::System.Web.UI.WebControls.GridView CertificationsGridView;
	}
}
