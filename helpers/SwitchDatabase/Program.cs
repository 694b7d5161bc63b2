using Common;
using ZenreVex.Database;

namespace SwitchDatabase
{
    /// <summary>
    /// Started by the program when the database is changed in the settings (ConfigDatabaseViewModel), as it
    /// shuts down, with host, port, user, password and database name: waits for the program to end, makes
    /// them the database settings the program reads at its start and starts it again.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            RestartApp.Program.WaitForProgramToEnd();
            Switch(args);
            RestartApp.Program.StartProgram();
        }

        /// <summary>
        /// Stores the server and database in ConfigDbServer: the program's own server when host and port are its
        /// own (which the program starts itself), otherwise a custom server.
        /// </summary>
        public static void Switch(string[] args)
        {
            ConfigDbServer config = new ConfigDbServer().Load();
            var server = new ServerConnection { Host = args[0], Port = int.Parse(args[1]), User = args[2], Password = args[3] };
            config.IsUsingCustomServer = server.Host != config.BundledServerConnection.Host || server.Port != config.BundledServerConnection.Port;
            config.CustomServerConnection = server;
            config.DatabaseName = args[4];
            config.Save();
        }
    }
}
