// Replacement written for this project: sets up the environment for web service calls.
namespace Enterprise.Initialisation
{
    public static class Initialiser
    {
        public static string ServerName { get; private set; }
        public static string DatabaseName { get; private set; }

        public static void InitialiseForWebServices(string serverName, string databaseName)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
        }
    }
}
