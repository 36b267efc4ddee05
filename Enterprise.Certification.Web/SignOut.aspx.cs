/*
 * Signs the user out during page init, passing false to AppInstance.SignOut.
 */
using System;

namespace Enterprise.Certification.Web
{
	public partial class SignOut : BasePage
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			AppInstance.SignOut(false);
		}
	}
}
