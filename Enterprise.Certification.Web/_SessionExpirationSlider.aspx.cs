using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Enterprise.Certification.Web
{
	public class _SessionExpirationSlider : Page
	{
		public const int MaxRefreshCount = 10;

		protected HtmlHead Head1;

		protected HtmlForm form1;

		/// <summary>
		/// The count lives in ViewState, so it carries across the self-submits. After
		/// MaxRefreshCount refreshes no script is registered, and the session is then allowed to
		/// expire.
		/// </summary>
		void Page_Load(object sender, EventArgs e)
		{
			if (RefreshCounter < MaxRefreshCount)
			{
				++RefreshCounter;
				KeepAlive();
			}
		}

		/// <summary>
		/// The refresh fires MaxRefreshCount seconds before the timeout. For example, a 20 minute
		/// timeout gives 1200 - 10 = 1190 seconds.
		/// </summary>
		private int GetNumberOfSecondsToWaitBeforeNextRefresh()
		{
			// timeout in seconds, from the session timeout set in Web.Config/system.web/sessionState
			int timeout = Session.Timeout * 60;

			// set seconds in advance of the actual sessionTimeout that we want to fire the counter.
			// The Max Refresh Count is the maximum amount of refreshes allowed before this process stops (and therefore the user is logged out!)
			int seconds = timeout - MaxRefreshCount;
			return seconds;
		}

		private int RefreshCounter
		{
			get
			{
				if (this.ViewState["RefreshCounter"] != null)
				{
					return (int)ViewState["RefreshCounter"];
				}
				return 0;
			}
			set { ViewState["RefreshCounter"] = value; }
		}

		private void KeepAlive()
		{
			int miliSecondsTimeOut = GetNumberOfSecondsToWaitBeforeNextRefresh() * 1000;

			// this code will hit the current page shortly before the session times out.
			string script = @"
				<script type='text/javascript'>
					function Refresh(){
						document.forms[0].submit();
					}
					window.setInterval('Refresh()'," + miliSecondsTimeOut + @");
				</script>";

			ClientScript.RegisterClientScriptBlock(GetType(), "Refresh", script);
		}
	}
}
