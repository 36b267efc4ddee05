/*
 * Master page for signed-in pages. It points the session-expiration slider frame at its page and
 * removes items from the site navigation menu as each one binds. An item stays only when its site
 * map node has a Navigable attribute that parses to true. The Accreditations, Assessments and
 * Skill Tests items are also removed when the site user lacks the matching permission.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Enterprise.Certification.Web
{
    public class AuthorizedMaster : BaseMasterPage
    {
        protected ContentPlaceHolder AuthorizedHead;
        protected HtmlGenericControl slider;
        protected Menu SiteNavigationMenu;
        protected SiteMapDataSource SiteNavigationDataSource;
        protected ContentPlaceHolder AuthorizedPlaceHolder;

        protected void Page_Load(object sender, EventArgs e)
        {
            ResolveSessionExpirationSliderUrl();
        }

        protected void SiteNavigationMenu_MenuItemDataBound(object sender, MenuEventArgs e)
        {
            var siteMapNode = (System.Web.SiteMapNode)e.Item.DataItem;
            Global app = (Global)HttpContext.Current.ApplicationInstance;
            var siteUser = app.SiteUser;

            bool navigable = false;
            // A missing or unparsable attribute leaves navigable false, so that node is hidden.
            // For example, "True" keeps the item and "yes" removes it.
            Boolean.TryParse(siteMapNode["Navigable"], out navigable);

            // Remove standard modules if not required
            if (siteMapNode.Title == "Accreditations" && !siteUser.AllowAccreditations ||
                siteMapNode.Title == "Assessments" && !siteUser.AllowAssessments ||
                siteMapNode.Title == "Skill Tests" && !siteUser.AllowSkillTests)
            {
                navigable = false;
            }

            if (!navigable)
            {
                // Top-level items have no parent, so they are removed from the menu's own Items
                // collection rather than from a parent's ChildItems.
                MenuItemCollection items = (e.Item.Parent != null) ? e.Item.Parent.ChildItems : SiteNavigationMenu.Items;
                items.Remove(e.Item);
            }
        }

        private void ResolveSessionExpirationSliderUrl()
        {
            // ResolveUrl turns the application-relative path into one that is valid whatever
            // folder the content page is in.
            slider.Attributes["src"] = ResolveUrl("~/_SessionExpirationSlider.aspx");
        }
    }
}
