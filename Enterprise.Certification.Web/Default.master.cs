/*
 * Sets up the master page header on init. The logo's image, link and tooltip come from the
 * application instance when it is a ZGlobal, and for one client a My Account panel is added. That
 * panel's image link and text link both point at an auto-login page on the user portal, carrying
 * the signed-in user's organisation code and contact key in an encoded secure query string.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Enterprise.ZArchitecture.Modules;
using Enterprise.ZArchitecture.Web.GUI;
using Enterprise.Registry.Business;
using CargoWise.Common;
using Enterprise.ZArchitecture.Core;

namespace Enterprise.Certification.Web
{
	public partial class DefaultMaster : BaseMasterPage
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			InitialiseCompanyLogo();
			InitialiseMyAccountLink();
		}

		private void InitialiseCompanyLogo()
		{
			var ourApplication = HttpContext.Current.ApplicationInstance as ZGlobal;
			// If the application is of another type, the logo keeps whatever the markup set.
			if (ourApplication != null)
			{
				LogoImage.ImageUrl = ourApplication.LogoImageURL;
				LogoImage.NavigateUrl = ourApplication.HomePage;
				LogoImage.ToolTip = ourApplication.CompanyName;
			}
		}

		private void InitialiseMyAccountLink()
		{
			// The account link is added only for the Tordenor client; other clients get no header
			// link at all.
			if (ClientHookLoader.Instance.Client == Clients.Tordenor)
			{
				var myAccountLinkUrl = GetMyAccountLinkUrl();

				// Create and insert the MyAccount link
				var rightMenu = new Panel { CssClass = "myaccountPanel" };

				var img = new HyperLink { ImageUrl = "~/images/maccount.gif", NavigateUrl = myAccountLinkUrl, Text = Res._GetString(57393, "61ccf40d-c4de-4ebe-b7c7-284961154a02", "My Account") };
				rightMenu.Controls.Add(img);

				var anchor = new HtmlAnchor { InnerText = Res._GetString(57393, "61ccf40d-c4de-4ebe-b7c7-284961154a02", "My Account"), HRef = myAccountLinkUrl };
				rightMenu.Controls.Add(anchor);

				HeaderPanel.Controls.Add(rightMenu);
			}
		}

		/// <summary>
		/// Uses the registry portal URL with its trailing slash trimmed, or a fixed default when
		/// empty, so appending "/Login/AutoLogin.aspx" never doubles the slash. With a signed-in
		/// user the secure query string is URL-encoded into the qdata parameter; otherwise the bare
		/// login page is linked.
		/// </summary>
		private string GetMyAccountLinkUrl()
		{
			var myAccountUrl = WebDataRegistry.Instance.CargoWiseUserPortalUrl.Value;
			myAccountUrl = string.IsNullOrEmpty(myAccountUrl)
				               ? "http://www.userportal.example/myaccount"
				               : myAccountUrl.TrimEnd('/');

			string myAccountLinkUrl;
			var ourBasePage = Page as BasePage;
			if (ourBasePage != null && ourBasePage.SiteUser != null)
			{
				var param = new SecureQueryString();
				param.Add("OH_Code", ourBasePage.SiteUser.RelatedOrgCode);
				param.Add("OC", ourBasePage.SiteUser.RelatedContactPK.ToString());

				myAccountLinkUrl = string.Format(
					"{0}/Login/AutoLogin.aspx?{1}={2}",
					myAccountUrl,
					"qdata",
					HttpUtility.UrlEncode(param.ToString()));
			}
			else
			{
				myAccountLinkUrl = string.Format(
					"{0}/Login/AutoLogin.aspx",
					myAccountUrl);
			}
			return myAccountLinkUrl;
		}
	}
}
