/*
 * Landing page that sends the user to the first section they may use. It checks accreditations
 * first, then assessments, then skill tests. A user with none of the three permissions stays on
 * this page. The base Page_Load runs first, so caching is disabled before any redirect.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Schema;
using Schema = Enterprise.ZArchitecture.Schema;
using WebLibrary = Enterprise.ZArchitecture.Web.GUI.WebControls;

namespace Enterprise.Certification.Web
{
	public class Default : AuthorizedBasePage
	{
        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);

            if (SiteUser.AllowAccreditations)
            {
                // Passing true ends the response at once, so the later branches and the rest of
                // the page lifecycle do not run.
                Response.Redirect("AllAccreditations.aspx", true);
            }
            else if (SiteUser.AllowAssessments)
            {
                Response.Redirect("Assessments/AllAssessments.aspx", true);
            }
            else if (SiteUser.AllowSkillTests)
            {
                Response.Redirect("SkillTests/AllSkillTests.aspx", true);
            }
        }
    }
}
