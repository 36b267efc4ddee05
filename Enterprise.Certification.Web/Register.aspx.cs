/*
 * Registration page backed by a new CertificateApplicant that is kept across postbacks. OnLoad
 * redirects to the registry-configured registration page when one is set and does not point at
 * AllAccess/Register.aspx; otherwise the embedded profile form is used. After a successful save
 * the form is hidden and a message is shown.
 */
using System;
using CargoWise.EntityFramework;
using Enterprise.Certification.Business;
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Core;

namespace Enterprise.Certification.Web
{
	public partial class Register : BasePage
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//check if we should show the 'normal' registration page or redirect to somewhere else
			if (!string.IsNullOrEmpty(RecruiterDataRegistry.Instance.LearningCentreRegistrationPage.Value)
			    && RecruiterDataRegistry.Instance.LearningCentreRegistrationPage.Value.IndexOf("AllAccess/Register.aspx", StringComparison.OrdinalIgnoreCase) == -1)
			{
				// Passing true ends the response immediately, so nothing else on this page runs
				// for the request.
				Response.Redirect(RecruiterDataRegistry.Instance.LearningCentreRegistrationPage.Value, true);
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			EditProfileUserControl1.Saved += delegate
				{
					EditProfileUserControl1.Visible = false;
					// An applicant already in the database means the account was created;
					// otherwise the save only submitted a request that awaits approval.
					OnSavedMessage.InnerHtml = DataSource.IsInDatabase
						             ? profileCreatedMessage
					                 : accountRegistrationRequestSentMessage;
					OnSavedMessage.Visible = true;
				};
		}

		private static string profileCreatedMessage
		{
			get
			{
				return
					Res._GetString(
						57393,
						"104200ef-5504-4f6e-945d-ab6ac09a5e50",
						"Your new account has been created. You should receive an email containing your username and password from us shortly.<br />Go <a href=\"../Login.aspx\">back</a> to the login page.");
			}
		}

		private static string accountRegistrationRequestSentMessage
		{
			get
			{
				return
					Res._GetString(
						57393,
						"1b603313-aee2-4734-9a40-695b0120f0ad",
						"Your account registration request has been submitted. If approved, you will receive an email containing your username and password from us.<br />Go <a href=\"../Login.aspx\">back</a> to the login page.");
			}
		}

		protected override BusinessObject GetNewDataSource()
		{
			return Factory.New<CertificateApplicant>();
		}

		/// <summary>
		/// Returning true makes the base page persist the data source between postbacks.
		/// </summary>
		protected override bool IsPersistDataSourceBetweenPostbacks
		{
			get { return true; }
		}
	}
}
