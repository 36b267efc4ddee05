/*
 * Lets a signed-in applicant change their password. The data source wraps the applicant in a
 * PasswordChangerBizO, which is kept across postbacks so the typed values survive until the button
 * is pressed. On click, the entered values are saved with validation, the change is applied and
 * the result is saved again without validation. Only after that second save succeeds is a
 * notification email sent and the confirmation shown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CargoWise.Types;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Core;
using CargoWise.EntityFramework;

namespace Enterprise.Certification.Web
{
    public class ChangePassword : AuthorizedBasePage
    {
        protected ZTextLabel LoginLabel;
        protected ZTextBox OldPasswordTextBox;
        protected ZTextBox NewPasswordTextBox;
        protected ZTextBox ConfirmPasswordTextBox;
        protected ZButton ChangeButton;
        protected HtmlGenericControl PasswordChangedMessage;

        protected override void Page_Load(object sender, EventArgs e)
        {
            // Super users see the form but cannot submit it.
            ChangeButton.Enabled = !SiteUser.IsSuperUser;
        }

        protected void ChangeButton_Click(object sender, EventArgs args)
        {
            // The message is hidden first so that a failed attempt does not show a success message
            // left over from an earlier postback.
            PasswordChangedMessage.Visible = false;
            
            if (SaveDataSourceFactory())
            {
                // This runs only after the first save passed validation, so the second save can
                // store the changed password without checking it again.
                BusinessEntity.ChangePassword();
                
                if (SaveDataSourceFactoryNoValidation())
                {
                    var emailer = new ContactPasswordEmail((IPasswordEmailSource)BusinessEntity.Applicant);
                    // The page already saves the factory, so the emailer is told not to save it
                    // and not to add a note and event.
                    emailer.ShouldSaveBizOFactoryOnSent = false;
                    emailer.ShouldAddNoteAndEvent = false;
                    emailer.SendEmail();

                    PasswordChangedMessage.Visible = true;
                }
            }
        }

        protected override BusinessObject GetNewDataSource()
        {
            // The base class loads or builds the applicant for the logged-in user, and this page
            // then wraps it.
            var applicant = (CertificateApplicant) base.GetNewDataSource();
            return new PasswordChangerBizO(applicant);
        }

        protected override bool IsPersistDataSourceBetweenPostbacks
        {
            get { return true; }
        }

        protected PasswordChangerBizO BusinessEntity
        {
            get { return (PasswordChangerBizO)DataSource; }
        }
    }
}
