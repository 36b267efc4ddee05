// Replacement written for this project: the data source control that lists business data.
using System;
using System.Linq;
using System.Web.Compilation;
using System.Web.UI.WebControls;
using Enterprise.ZArchitecture.Web.GUI.WebControls;

namespace Enterprise.ZArchitecture.Web.UI.WebControls
{
    /// <summary>
    /// An ObjectDataSource whose TypeName class is made from the page's business data: when that
    /// class has a constructor taking one object, it is given the ZPage's DataSource, or the
    /// DataSource's property that BindTo names. Otherwise it is made as ObjectDataSource makes it.
    /// </summary>
    public class BusinessObjectDataSource : ObjectDataSource
    {
        public BusinessObjectDataSource()
        {
            ObjectCreating += CreateObject;
        }

        public string BindTo { get; set; }

        void CreateObject(object sender, ObjectDataSourceEventArgs e)
        {
            var page = Page as ZPage;
            object source = page == null ? null : page.DataSource;
            if (source != null && !string.IsNullOrEmpty(BindTo))
                source = source.GetType().GetProperty(BindTo).GetValue(source);
            var type = BuildManager.GetType(TypeName, false, true);
            var constructor = source == null || type == null ? null : type.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(source));
            if (constructor != null)
                e.ObjectInstance = constructor.Invoke(new[] { source });
        }
    }
}
