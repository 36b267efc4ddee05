/*
 * Application class whose DefaultPage is ApplicationRoot with Default.aspx appended, so a root of
 * "/app/" gives "/app/Default.aspx".
 */
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using CargoWise.Types;
using Enterprise.ZArchitecture.Web.GUI;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Environment;

namespace Enterprise.LocalTransport.Mobile.WebService
{
    public class Global : ZGlobal
    {
        public override string DefaultPage
        {
            get
            {
                return ApplicationRoot + "Default.aspx";
            }
        }
    }
}
