/*
 * Master page class whose protected fields are matched by ID to the form and content placeholder
 * declared in its markup.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Enterprise.LocalTransport.Mobile.WebService
{
	public class LocalTransportWeb : BaseMaster
	{
		protected HtmlForm form1;
		protected ContentPlaceHolder ContentPlaceHolder1;

		public LocalTransportWeb() {}
	}
}
