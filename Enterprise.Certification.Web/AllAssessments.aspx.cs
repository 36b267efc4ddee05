/*
 * Lists assessments: during init the page adds the signed-in user's country code and the category
 * "ASS" as select parameters on AssessmentsDataSource, which then filters its query by both.
 */
using Enterprise.ZArchitecture.Modules;
using System;

namespace Enterprise.Certification.Web
{
	public partial class AllAssessments : AuthorizedBasePage
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			InitialiseAssessmentTestListDataSource();
		}

		private void InitialiseAssessmentTestListDataSource()
		{
			AssessmentsDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("countryCode", System.TypeCode.String, AppInstance.SiteUser.CountryCode));
			AssessmentsDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("category", System.TypeCode.String, "ASS"));
		}
	}
}
