/*
 * Lists skill tests: during init the page adds the signed-in user's country code and the category
 * "SKL" as select parameters on SkillTestsDataSource, which then filters its query by both.
 */
using Enterprise.ZArchitecture.Modules;
using System;

namespace Enterprise.Certification.Web
{
	public partial class AllSkillTests : AuthorizedBasePage
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			InitialiseSkillTestListDataSource();
		}

		private void InitialiseSkillTestListDataSource()
		{
			SkillTestsDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("countryCode", System.TypeCode.String, AppInstance.SiteUser.CountryCode));
			SkillTestsDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("category", System.TypeCode.String, "SKL"));
		}
	}
}
