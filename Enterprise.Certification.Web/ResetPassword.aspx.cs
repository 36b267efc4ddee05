/*
 * Password reset page: the button asks a PasswordResetterBizO data source to reset an
 * HRJobApplicant's password, then hides the form and shows a confirmation, or shows the
 * invalid-email row on failure.
 */
using CargoWise.EntityFramework;
using Enterprise.Recruiter.Business;

namespace Enterprise.Certification.Web
{
	public partial class ResetPassword : BasePage
	{
		protected void ResetButton_Click(object sender, System.EventArgs e)
		{
			if (BusinessEntity.ResetPassword<HRJobApplicant>())
			{
				ResetPasswordTable.Visible = false;
				PasswordResetMessage.Visible = true;
			}
			else
			{
				InvalidEmailRow.Visible = true;
			}
		}

		private PasswordResetterBizO BusinessEntity
		{
			get { return (PasswordResetterBizO) DataSource; }
		}

		protected override BusinessObject GetNewDataSource()
		{
			return new PasswordResetterBizO(Factory);
		}
	}
}
