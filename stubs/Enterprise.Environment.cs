// Replacement written for this project: the environment of a call (its user, settings and licence).
using System;
using CargoWise.ApplicationContext;
using Enterprise.Licensing;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Environment;

namespace Enterprise.Environment
{
    public static class Env
    {
        public static GlbStaff CurrentUser { get { return EnvProxy.Instance.CurrentUser; } }

        public static IDisposable SetTemporaryUserContext(string loginName, Guid branch, Guid department)
        {
            return EnvProxy.Instance.SetUserContext(loginName, branch, department);
        }

        public static Registry Registry { get { return new Registry(); } }

        public static Licence Licence { get { return new Licence(); } }
    }

    public class Registry
    {
        public string LocalTransportMobileSettingsPassword
        {
            get { return new RawDataRegistry().LocalTransportMobileSettingsPassword.Value; }
        }
    }
}
