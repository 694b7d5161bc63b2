// Stand-in for Gurock SmartInspect sessions (Gurock.SmartInspect.Session): written for this project, only the members ZenreVex calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// Writes entries as "timestamp [level] session: text" lines to the parent's sink. Enter and
    /// leave entries indent the following entries of the same thread by two spaces.
    /// </summary>
    public class Session
    {
        private readonly ConcurrentDictionary<int, int> depthByThread = new ConcurrentDictionary<int, int>();
        private readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        public Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public SmartInspect Parent { get; }

        public string Name { get; set; }

        public bool Active { get; set; } = true;

        public Level Level { get; set; } = Level.Debug;

        public bool IsOn()
        {
            return Active && Parent != null && Parent.Enabled;
        }

        public bool IsOn(Level level)
        {
            return IsOn() && level >= Level && level >= Parent.Level;
        }

        private Level DefaultLevel => Parent?.DefaultLevel ?? Level.Message;

        /// <summary>Writes one entry when the session is on for the level.</summary>
        protected void SendEntry(Level level, string text)
        {
            if (!IsOn(level))
            {
                return;
            }
            depthByThread.TryGetValue(Environment.CurrentManagedThreadId, out var depth);
            Parent.Write(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}",
                DateTime.Now, level, Name, new string(' ', depth * 2), text));
        }

        private void ChangeDepth(int delta)
        {
            depthByThread.AddOrUpdate(Environment.CurrentManagedThreadId, Math.Max(0, delta), (id, depth) => Math.Max(0, depth + delta));
        }

        public void LogDebug(string title) => SendEntry(Level.Debug, title);

        public void LogVerbose(string title) => SendEntry(Level.Verbose, title);

        public void LogMessage(string title) => SendEntry(Level.Message, title);

        public void LogWarning(string title) => SendEntry(Level.Warning, title);

        public void LogError(string title) => SendEntry(Level.Error, title);

        public void LogFatal(string title) => SendEntry(Level.Fatal, title);

        public void LogException(Exception ex) => LogException(null, ex);

        public void LogException(string title, Exception ex)
        {
            var text = ex == null ? "null exception" : ex.ToString();
            SendEntry(Level.Error, string.IsNullOrEmpty(title) ? text : title + ": " + text);
        }

        public void LogString(string name, string value) => LogString(DefaultLevel, name, value);

        public void LogString(Level level, string name, string value) => SendEntry(level, name + " = \"" + value + "\"");

        public void LogInt(string name, int value) => SendEntry(DefaultLevel, name + " = " + value.ToString(CultureInfo.InvariantCulture));

        public void LogObject(string title, object instance) => LogObject(DefaultLevel, title, instance);

        /// <summary>Writes the public fields and properties of the object as Name = value pairs.</summary>
        public void LogObject(Level level, string title, object instance)
        {
            if (!IsOn(level))
            {
                return;
            }
            if (instance == null)
            {
                SendEntry(level, title + ": null");
                return;
            }
            var type = instance.GetType();
            var members = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => f.Name + " = " + Describe(() => f.GetValue(instance)))
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                    .Select(p => p.Name + " = " + Describe(() => p.GetValue(instance))));
            SendEntry(level, title + ": " + type.Name + " { " + string.Join(", ", members) + " }");
        }

        private static string Describe(Func<object> getValue)
        {
            try
            {
                var value = getValue();
                return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return "<" + ex.GetType().Name + ">";
            }
        }

        /// <summary>
        /// The LogEntryType argument is ignored here, and the context's text is written as an
        /// ordinary line below the title. SmartInspect instead sends a log entry of the given type
        /// that carries the context's viewer data.
        /// </summary>
        public void LogCustomContext(string title, LogEntryType type, ViewerContext context)
        {
            SendEntry(DefaultLevel, title + Environment.NewLine + context?.ViewerData);
        }

        public void EnterMethod(string methodName) => EnterMethod(DefaultLevel, methodName);

        public void EnterMethod(Level level, string methodName)
        {
            if (IsOn(level))
            {
                SendEntry(level, "Enter method: " + methodName);
                ChangeDepth(1);
            }
        }

        public void LeaveMethod(string methodName) => LeaveMethod(DefaultLevel, methodName);

        public void LeaveMethod(Level level, string methodName)
        {
            if (IsOn(level))
            {
                ChangeDepth(-1);
                SendEntry(level, "Leave method: " + methodName);
            }
        }

        public void EnterThread(string threadName)
        {
            if (IsOn(DefaultLevel))
            {
                SendEntry(DefaultLevel, "Enter thread: " + threadName);
                ChangeDepth(1);
            }
        }

        public void LeaveThread(string threadName)
        {
            if (IsOn(DefaultLevel))
            {
                ChangeDepth(-1);
                SendEntry(DefaultLevel, "Leave thread: " + threadName);
            }
        }

        public void WatchInt(string name, int value) => WatchInt(DefaultLevel, name, value);

        public void WatchInt(Level level, string name, int value) => Watch(level, name, value.ToString(CultureInfo.InvariantCulture));

        public void WatchDouble(string name, double value) => WatchDouble(DefaultLevel, name, value);

        public void WatchDouble(Level level, string name, double value) => Watch(level, name, value.ToString(CultureInfo.InvariantCulture));

        public void WatchString(string name, string value) => WatchString(DefaultLevel, name, value);

        public void WatchString(Level level, string name, string value) => Watch(level, name, "\"" + value + "\"");

        /// <summary>
        /// Watches are written as ordinary log lines among the entries here. SmartInspect sends
        /// watches as packets of their own, separate from log entries, and shows them in a watches
        /// view rather than in the log.
        /// </summary>
        private void Watch(Level level, string name, string value) => SendEntry(level, "Watch " + name + " = " + value);

        /// <summary>Counts per session and name; the new count is written as a watch.</summary>
        public void IncCounter(string name)
        {
            int count;
            lock (counters)
            {
                counters.TryGetValue(name, out count);
                counters[name] = ++count;
            }
            Watch(DefaultLevel, name, count.ToString(CultureInfo.InvariantCulture));
        }
    }
}
