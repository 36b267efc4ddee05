// Replacement written for this project: the page base and the Z controls of both sites. A Z control
// names a property of its page's DataSource in BindTo: it shows the value, writes what was posted
// back into it before click events run, and shows the property's validation messages after itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CargoWise.ComponentModel;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.ZArchitecture.Web.Business;

namespace Enterprise.ZArchitecture.Web.GUI.WebControls
{
    /// <summary>
    /// A page with one business object, DataSource, made by GetNewDataSource() with the page's own
    /// Factory. Where IsPersistDataSourceBetweenPostbacks, the two are kept in the session (a key per
    /// page path) from the first request to its postbacks. On a postback the posted values of the Z
    /// controls are written into the DataSource at InitComplete (ShouldTraverseControlTreeAndExtractOnInit)
    /// or else when the page loads, before its Load handlers and the click events.
    /// </summary>
    public class ZPage : Page
    {
        internal readonly List<IZBound> Bound = new List<IZBound>();
        BusinessObject dataSource;
        BusinessObjectFactory factory;
        bool restored;

        public ZGlobal AppInstance { get { return Context.ApplicationInstance as ZGlobal; } }

        public WebUser SiteUser { get { return AppInstance == null ? null : AppInstance.SiteUser; } }

        public ClientScriptManager ZClientScript { get { return ClientScript; } }

        protected virtual bool IsPersistDataSourceBetweenPostbacks { get { return false; } }

        /// <summary>Whether the page wants a footer and a login status; this stand-in draws neither.</summary>
        protected virtual bool ShowFooter { get { return false; } }

        protected virtual bool ShowLoginStatus { get { return false; } }

        protected virtual bool ShouldTraverseControlTreeAndExtractOnInit { get { return true; } }

        protected virtual BusinessObject GetNewDataSource() { return null; }

        string SessionKey { get { return "ZPage.DataSource:" + Request.AppRelativeCurrentExecutionFilePath; } }

        void Restore()
        {
            if (restored)
                return;
            restored = true;
            var kept = IsPersistDataSourceBetweenPostbacks && IsPostBack ? Session[SessionKey] as object[] : null;
            if (kept != null)
            {
                dataSource = (BusinessObject)kept[0];
                factory = (BusinessObjectFactory)kept[1];
            }
        }

        public BusinessObjectFactory Factory
        {
            get
            {
                Restore();
                return factory ?? (factory = new BusinessObjectFactory());
            }
        }

        public BusinessObject DataSource
        {
            get
            {
                Restore();
                if (dataSource == null)
                {
                    dataSource = GetNewDataSource();
                    if (dataSource != null && IsPersistDataSourceBetweenPostbacks)
                        Session[SessionKey] = new object[] { dataSource, Factory };
                }
                return dataSource;
            }
        }

        /// <summary>Validates the DataSource, and saves the Factory when it has no messages.</summary>
        protected bool SaveDataSourceFactory()
        {
            if (DataSource != null && !DataSource.Validate())
                return false;
            return SaveDataSourceFactoryNoValidation();
        }

        protected bool SaveDataSourceFactoryNoValidation()
        {
            Factory.Save();
            return true;
        }

        protected override void OnInitComplete(EventArgs e)
        {
            base.OnInitComplete(e);
            if (ShouldTraverseControlTreeAndExtractOnInit)
                ExtractPostedValues();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!ShouldTraverseControlTreeAndExtractOnInit)
                ExtractPostedValues();
            base.OnLoad(e);
        }

        void ExtractPostedValues()
        {
            if (!IsPostBack || Bound.Count == 0 || DataSource == null)
                return;
            foreach (var control in Bound)
            {
                var property = ZBinding.Property(DataSource, control.BindTo);
                var posted = Request.Form[control.UniqueID];
                if (property == null || posted == null || !property.CanWrite)
                    continue;
                var value = ZBinding.Parse(posted, property.PropertyType);
                if (value != null)
                    property.SetValue(DataSource, value);
            }
        }

    }

    internal interface IZBound
    {
        string BindTo { get; }
        string UniqueID { get; }
        void Show(BusinessObject source, object value);
    }

    /// <summary>What the Z controls share: finding the bound property, text to value and back, messages.</summary>
    internal static class ZBinding
    {
        public static System.Reflection.PropertyInfo Property(BusinessObject source, string bindTo)
        {
            return source == null || string.IsNullOrEmpty(bindTo) ? null : source.GetType().GetProperty(bindTo);
        }

        static BusinessObject Source(Control control)
        {
            var page = control.Page as ZPage;
            return page == null ? null : page.DataSource;
        }

        public static void Register(IZBound control, Page page)
        {
            var zpage = page as ZPage;
            if (zpage != null)
                zpage.Bound.Add(control);
        }

        public static void Show(IZBound control)
        {
            var source = Source((Control)control);
            var property = Property(source, control.BindTo);
            if (property != null)
                control.Show(source, property.GetValue(source));
        }

        /// <summary>The text of a value; a date as yyyy-MM-dd.</summary>
        public static string Text(object value)
        {
            if (value is ZDateTime)
                return ((ZDateTime)value).IsEmpty ? "" : ((ZDateTime)value).ToDateTime().ToString("yyyy-MM-dd");
            return Convert.ToString(value);
        }

        /// <summary>The value of posted text for a property type; null when the text does not fit it.</summary>
        public static object Parse(string text, Type type)
        {
            if (type == typeof(ZString)) return new ZString(text);
            if (type == typeof(string)) return text;
            if (type == typeof(ZDateTime))
            {
                DateTime date;
                if (text.Trim().Length == 0) return new ZDateTime();
                return DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? new ZDateTime(date) : (object)null;
            }
            try { return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture); }
            catch (FormatException) { return null; }
        }

        /// <summary>Writes the bound property's validation messages in a span.</summary>
        public static void RenderMessages(IZBound control, HtmlTextWriter writer)
        {
            var source = Source((Control)control);
            if (source == null || string.IsNullOrEmpty(control.BindTo))
                return;
            var messages = source.GetErrors(control.BindTo);
            if (messages.Count > 0)
                writer.Write("<span class=\"validationMessage\">" + string.Join("<br />", messages.Select(HttpUtility.HtmlEncode)) + "</span>");
        }
    }

    public class ZTextBox : TextBox, IZBound
    {
        public string BindTo { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ZBinding.Register(this, Page);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ZBinding.Show(this);
        }

        void IZBound.Show(BusinessObject source, object value)
        {
            Text = ZBinding.Text(value);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            ZBinding.RenderMessages(this, writer);
        }
    }

    /// <summary>A text box for a date, shown and entered as yyyy-MM-dd.</summary>
    public class ZDateEdit : ZTextBox
    {
    }

    /// <summary>A read-only display of the bound value.</summary>
    public class ZTextLabel : Label, IZBound
    {
        public string BindTo { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ZBinding.Show(this);
        }

        void IZBound.Show(BusinessObject source, object value)
        {
            Text = HttpUtility.HtmlEncode(ZBinding.Text(value));
        }
    }

    /// <summary>Its items are the list that the bound property's [List] attribute names.</summary>
    public class ZDropDownList : DropDownList, IZBound
    {
        public string BindTo { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ZBinding.Register(this, Page);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ZBinding.Show(this);
        }

        void IZBound.Show(BusinessObject source, object value)
        {
            var list = new ZPropertyInfo(source, BindTo).List;
            if (list != null)
            {
                Items.Clear();
                foreach (var pair in list)
                    Items.Add(new ListItem(pair.Description, pair.Code));
            }
            ClearSelection();
            var item = Items.FindByValue(ZBinding.Text(value));
            if (item != null)
                item.Selected = true;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            ZBinding.RenderMessages(this, writer);
        }
    }

    public class ZButton : Button
    {
    }
}
