using System.Collections.Generic;
using System.IO;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's log sessions. Hud, Import and Database write only while their switch in
    /// ConfigLogging is on.
    /// </summary>
    public static class LogSessions
    {
        private static readonly Dictionary<string, SessionAdvanced> Sessions = new Dictionary<string, SessionAdvanced>();

        public static SessionAdvanced Main => Logger.Main;
        public static readonly SessionAdvanced Config = new SessionAdvanced(Logger.SmartInspect, "Config");
        public static readonly SessionAdvanced Database = new SessionAdvanced(Logger.SmartInspect, "Database");
        public static readonly SessionAdvanced Hud = new SessionAdvanced(Logger.SmartInspect, "Hud");
        public static readonly SessionAdvanced Import = new SessionAdvanced(Logger.SmartInspect, "Import");
        public static readonly SessionAdvanced Replayer = new SessionAdvanced(Logger.SmartInspect, "Replayer");
        public static readonly SessionAdvanced UserActions = new SessionAdvanced(Logger.SmartInspect, "UserActions");

        /// <summary>
        /// Starts writing the log to Logs\ZenreVex.log under the working folder.
        /// </summary>
        public static void Enable()
        {
            Logger.SmartInspect.Connections = $"file(filename=\"{Path.Combine("Logs", "ZenreVex.log")}\")";
            Logger.SmartInspect.Enabled = true;
            Hud.Active = ConfigLogging.I.EnableHudLogging;
            Import.Active = ConfigLogging.I.EnableAutoImportLogging;
            Database.Active = ConfigLogging.I.EnableDatabaseLogging;
        }

        public static void OnStart()
        {
            Main.LogMessage("Application started");
        }

        /// <summary>
        /// The session of the given name (one per table), made on first use, written as Hud is.
        /// </summary>
        public static SessionAdvanced GetSession(string name)
        {
            lock (Sessions)
            {
                if (!Sessions.TryGetValue(name, out var session))
                    Sessions[name] = session = new SessionAdvanced(Logger.SmartInspect, name) { Active = Hud.Active };
                return session;
            }
        }

        public static void RemoveSession(SessionAdvanced session)
        {
            lock (Sessions)
                Sessions.Remove(session.Name);
        }
    }
}
