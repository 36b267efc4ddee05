/*
 * Empty master-page base class, which LocalTransportWeb in this project derives from.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Enterprise.LocalTransport.Mobile.WebService
{
	public class BaseMaster : System.Web.UI.MasterPage
	{
		public BaseMaster() {}
	}
}
