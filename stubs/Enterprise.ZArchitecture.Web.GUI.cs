// Replacement written for this project: the web application base of both sites.
using System.Web;

namespace Enterprise.ZArchitecture.Web.GUI
{
    public class ZGlobal : HttpApplication
    {
        /// <summary>The application's virtual path with a trailing slash.</summary>
        public string ApplicationRoot
        {
            get { return VirtualPathUtility.AppendTrailingSlash(HttpRuntime.AppDomainAppVirtualPath ?? "/"); }
        }

        public virtual string DefaultPage
        {
            get { return ApplicationRoot + "Default.aspx"; }
        }
    }
}
