// Replacement written for this project: which client's customisations the site runs with.
using System;
using Enterprise.ZArchitecture.Environment;

namespace Enterprise.ZArchitecture.Modules
{
    public enum Clients
    {
        None,
        Tordenor
    }

    public class ClientHookLoader
    {
        public static readonly ClientHookLoader Instance = new ClientHookLoader();

        /// <summary>The client that the registry setting CLIENT names (case ignored); None when it names none.</summary>
        public Clients Client
        {
            get
            {
                Clients client;
                return Enum.TryParse(new RegistrySetting<string>("CLIENT").Value, true, out client) ? client : Clients.None;
            }
        }
    }
}
