/*
 * Lists the logged-in applicant's accreditations with their related tests, and lets the user limit
 * the list to ones not yet completed. OnInit configures the user control's object data source
 * before any data binding happens. The data source calls GetApplicantSkills on
 * CertificationBizODataSourceProvider, passing the checkbox state, the site user's country code
 * and the fixed category "ACC". When the checkbox changes, paging and selection are reset and the
 * grid is bound again, which runs the select with the new flag.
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
    public class AllAccreditations : AuthorizedBasePage
    {
        protected System.Web.UI.WebControls.CheckBox ShowNonCompletedOnlyCheckBox;
        protected CertificationsWithRelatedTestsUserControl CertificationsWithRelatedTestsUserControl1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitialiseCertificationListDataSource();
        }

        protected void ShowNonCompletedOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The reset comes first because a filtered result can have fewer pages than the page
            // index the grid is currently showing.
            CertificationsWithRelatedTestsUserControl1.ResetGridPagingAndSelectedIndex();
            CertificationsWithRelatedTestsUserControl1.DataBind();
        }

        void InitialiseCertificationListDataSource()
        {
            var dataSource = CertificationsWithRelatedTestsUserControl1.CertificationListDataSource;
            dataSource.SelectMethod = "GetApplicantSkills";
            // The grid's sort expression is passed to the select method as its orderBy argument.
            dataSource.SortParameterName = "orderBy";
            dataSource.TypeName = typeof(CertificationBizODataSourceProvider).FullName;
            // This parameter reads the Checked property of the control with ID
            // ShowNonCompletedOnlyCheckBox each time the select runs, so every rebind sees the
            // current state.
            dataSource.SelectParameters.Add(new ControlParameter("showNonCompletedOnly", TypeCode.Boolean, "ShowNonCompletedOnlyCheckBox", "Checked"));
            dataSource.SelectParameters.Add(new Parameter("countryCode", TypeCode.String, AppInstance.SiteUser.CountryCode));
            dataSource.SelectParameters.Add(new Parameter("category", TypeCode.String, "ACC"));
        }
    }
}
