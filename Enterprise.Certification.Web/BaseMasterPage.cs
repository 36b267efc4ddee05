/*
 * Base class for master pages that gives typed access to the hosting page. The cast throws if that
 * page does not derive from BasePage.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Enterprise.Certification.Web
{
    public class BaseMasterPage : MasterPage
    {
        protected BasePage BasePage
        {
            get { return (BasePage)Page; }
        }
    }
}
