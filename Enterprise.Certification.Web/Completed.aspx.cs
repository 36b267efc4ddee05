/*
 * Lists the applicant's completed accreditations. OnInit points the certification user control's
 * data source at GetCompletedApplicantSkills on CertificationBizODataSourceProvider, before data
 * binding happens. It passes only the fixed category "ACC", with no country code or completion
 * filter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Web.UI.WebControls;

namespace Enterprise.Certification.Web
{
    public class Completed : AuthorizedBasePage
    {
        protected CertificationsWithRelatedTestsUserControl CertificationsWithRelatedTestsUserControl1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitialiseCertificationListDataSource();
        }

        void InitialiseCertificationListDataSource()
        {
            var dataSource = CertificationsWithRelatedTestsUserControl1.CertificationListDataSource;
            dataSource.SelectMethod = "GetCompletedApplicantSkills";
            dataSource.SortParameterName = "orderBy";
            dataSource.TypeName = typeof(CertificationBizODataSourceProvider).FullName;
            // "ACC" is the same flag that Global uses to restrict this page to users allowed
            // accreditations.
            dataSource.SelectParameters.Add(new Parameter("category", TypeCode.String, "ACC"));
        }
    }
}
