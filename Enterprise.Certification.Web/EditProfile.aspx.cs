/*
 * Hosts the profile-editing user control and shows a confirmation after a save. OnInit subscribes
 * to the control's Saved event, which sets a flag. OnPreRender runs after postback events and
 * copies that flag into the message's visibility. The data source is kept across postbacks.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Enterprise.Certification.Business;
using CargoWise.EntityFramework;

namespace Enterprise.Certification.Web
{
    public class EditProfile : AuthorizedBasePage
    {
        /// <summary>
        /// The page object is created again on each request, so this flag starts false and the
        /// message shows only on the request that saved.
        /// </summary>
        private bool showProfileUpdatedMessage;

        protected EditProfileUserControl EditProfileUserControl1;
        protected HtmlGenericControl ProfileUpdatedMessage;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            EditProfileUserControl1.Saved += (o, args) => showProfileUpdatedMessage = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ProfileUpdatedMessage.Visible = showProfileUpdatedMessage;
        }

        protected override bool IsPersistDataSourceBetweenPostbacks
        {
            get { return true; }
        }
    }
}
