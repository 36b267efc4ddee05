// Replacement written for this project: the registry settings of the web sites.
using Enterprise.ZArchitecture.Environment;

namespace Enterprise.Registry.Business
{
    public class WebDataRegistry
    {
        public static readonly WebDataRegistry Instance = new WebDataRegistry();

        /// <summary>The address of the user portal that the My Account link opens.</summary>
        public RegistrySetting<string> CargoWiseUserPortalUrl { get { return new RegistrySetting<string>("USERPORTALURL"); } }
    }
}
