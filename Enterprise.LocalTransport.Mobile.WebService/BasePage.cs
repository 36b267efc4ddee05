/*
 * Empty page base class over ZPage; the Default page class derives from it.
 */
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Enterprise.LocalTransport.Mobile.WebService
{
	public class BasePage : Enterprise.ZArchitecture.Web.GUI.WebControls.ZPage
	{
		public BasePage(){}
	}
}
