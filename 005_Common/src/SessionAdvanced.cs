using System;
using System.Collections.Concurrent;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// A log session that can also log an error or exception only the first time it occurs.
    /// </summary>
    public class SessionAdvanced : Session
    {
        private readonly ConcurrentDictionary<string, bool> _loggedOnce = new ConcurrentDictionary<string, bool>();

        public SessionAdvanced(SmartInspect parent, string name) : base(parent, name)
        {
        }

        /// <summary>
        /// Logs the error the first time its key (the title when no key is given) is seen.
        /// </summary>
        public void LogErrorUnqiue(string title, object key = null, Level level = Level.Error)
        {
            if (_loggedOnce.TryAdd((key ?? title).ToString(), true))
                SendEntry(level, title);
        }

        /// <summary>
        /// Logs the exception the first time its key (the title and exception type when no key is
        /// given) is seen.
        /// </summary>
        public void LogExceptionUnique(string title, Exception ex, object key = null, Level level = Level.Error)
        {
            if (_loggedOnce.TryAdd((key ?? title + ex?.GetType().FullName).ToString(), true))
                SendEntry(level, title + ": " + ex);
        }

        public void LogObjectValue(string name, object value)
        {
            LogString(name, value?.ToString() ?? "null");
        }
    }
}
