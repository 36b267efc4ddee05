/*
 * Master page whose code adds nothing to BaseMasterPage; its load handler is empty.
 */
using System;
using System.Web.UI.WebControls;

namespace Enterprise.Certification.Web
{
    public partial class NoAuthorizationMaster : BaseMasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
