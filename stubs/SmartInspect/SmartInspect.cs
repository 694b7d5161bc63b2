// Stand-in for Gurock SmartInspect (Gurock.SmartInspect): written for this project, only the members ZenreVex calls.
// Entries are written as text lines to a file or a TextWriter instead of the SmartInspect protocols.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    public enum Level
    {
        Debug,
        Verbose,
        Message,
        Warning,
        Error,
        Fatal,
        Control
    }

    /// <summary>
    /// The logger: holds the sessions and the sink their entries go to. Nothing is written until
    /// Enabled is true and either Connections names a file or Writer is set.
    /// </summary>
    public class SmartInspect
    {
        private static readonly Regex FileNamePattern = new Regex("^\\s*file\\s*\\(.*?filename\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);

        private readonly object sinkLock = new object();
        private string connections;
        private string filePath;
        private TextWriter fileWriter;

        public SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Entries below this level are dropped for every session.</summary>
        public Level Level { get; set; } = Level.Debug;

        /// <summary>The level of the session methods that take no level (EnterMethod, Watch..., IncCounter).</summary>
        public Level DefaultLevel { get; set; } = Level.Message;

        /// <summary>Used when Connections names no file; null drops the entries.</summary>
        public TextWriter Writer { get; set; }

        /// <summary>
        /// Only the file protocol is understood, e.g. file(filename="log.txt"); anything else leaves
        /// the entries to Writer.
        /// </summary>
        public string Connections
        {
            get => connections;
            set
            {
                lock (sinkLock)
                {
                    connections = value;
                    var match = value == null ? null : FileNamePattern.Match(value);
                    fileWriter?.Dispose();
                    fileWriter = null;
                    filePath = match != null && match.Success ? match.Groups[1].Value : null;
                }
            }
        }

        internal void Write(string line)
        {
            lock (sinkLock)
            {
                if (filePath != null && fileWriter == null)
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
                    Directory.CreateDirectory(directory);
                    var stream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    fileWriter = new StreamWriter(stream) { AutoFlush = true };
                }
                var writer = fileWriter ?? Writer;
                writer?.WriteLine(line);
            }
        }
    }
}
