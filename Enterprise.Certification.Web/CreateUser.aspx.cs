/*
 * Creates an applicant account from a posted, encoded request and reports the result. Page_Load
 * decodes the "v" form field into a SecureQueryString and passes it, with this page as the
 * notification handler, to ApprovedCertificateApplicantCreator. When an applicant is created, a
 * success message names them. The creator can instead call ReportInformation to set the message
 * and page title, or ReportError to redirect to the error page. Data that fails to decode also
 * leads to the error page.
 */
using System;
using Enterprise.ZArchitecture.Core;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CargoWise.Types;
using Enterprise.Recruiter.Business;
using Enterprise.MasterFiles.Business;
using CargoWise.Common;
using CargoWise.EntityFramework;
using Enterprise.Certification.Business;
using Enterprise.Certification.Web;
using Enterprise.ZArchitecture.Core.Web.Resources;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using Enterprise.ZArchitecture.Web.Business;
using Enterprise.ZArchitecture.Web.UI.WebControls;
using Enterprise.ZArchitecture.Workflow.Business;
using WebLibrary = Enterprise.ZArchitecture.Web.GUI.WebControls;

namespace Enterprise.Certification.Web
{
    public class CreateUser : BasePage, INotificationHandler
    {
        protected System.Web.UI.WebControls.Literal MessageDescription;

        /// <summary>
        /// Default page title, which PageTitle returns until ReportInformation replaces it.
        /// </summary>
        private string caption = ZString.Get(ResourceStringCategory.Application, "01563e7a-3f40-4c96-bdb7-1a93a4f4fcd7", "New User Created");

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var query = new SecureQueryString(Request.Form["v"]);

                var creator = new ApprovedCertificateApplicantCreator();
                var applicant = creator.CreateAndSaveNewApplicant(Factory, query, this);

                // When the applicant is null, the page keeps whatever message the creator reported
                // through the handler.
                if (applicant != null)
                {
                    MessageDescription.Text = ZString.Format(ResourceStringCategory.Application, "cb30e385-4df8-4cd1-816c-d4f5d8a22589",
                         "A new user account for {0} - {1} has been created. An email containing the username and password has been sent to the new user.", applicant.HA_FullName, applicant.HA_EmailAddress);                   
                }
            }
            catch (QueryStringException ex)
            {
                // ReportError redirects to Error.aspx, packing the message and title into an
                // encoded data parameter.
                ReportError(ex.Message, ZString.Get(ResourceStringCategory.Application, "b4f1c0a2-6f3e-4d8a-9c57-2e1d7a3b9f60", "Invalid Request"));
            }
        }

        #region INotificationHandler Members

        /// <summary>
        /// This explicit implementation sends the creator's errors to the page's own redirecting
        /// ReportError.
        /// </summary>
        void INotificationHandler.ReportError(string Message, string Caption)
        {
            ReportError(Message, Caption);
        }

        void INotificationHandler.ReportInformation(string Message, string Caption)
        {
            // The caption is stored here because PageTitle reads it when the page renders.
            this.caption = Caption;
            MessageDescription.Text = Message;
        }

        #endregion

        public override string PageTitle
        {
            get { return caption; }
        }
    }
}
