/*
 * Profile edit form that disables saving for super users and, on click, asks the hosting BasePage
 * to save its data source, raising Saved only when that save returns true.
 */
using System;

namespace Enterprise.Certification.Web
{
	public partial class EditProfileUserControl : System.Web.UI.UserControl
	{
		private EventHandler saved;

		public event EventHandler Saved
		{
			add
			{
				saved += value;
			}
			remove
			{
				saved -= value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			SaveButton.Enabled = !((BasePage)Page).SiteUser.IsSuperUser;
		}

		protected void SaveButton_Click(object sender, EventArgs e)
		{
			var ourBasePage = Page as BasePage;
			if (ourBasePage != null && ourBasePage.SaveDataSourceFactory())
			{
				OnSaved();
			}
		}

		private void OnSaved()
		{
			if (saved != null)
			{
				saved(this, EventArgs.Empty);
			}
		}
	}
}
