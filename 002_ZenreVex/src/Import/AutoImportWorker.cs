using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Watches the poker clients' hand-history folders (ConfigAutoImport) and imports each hand
    /// written to them on its own thread: the hand is stored as the light import stores it, its
    /// statistics are built at once, and HandAutoImported is published. What a file held when the
    /// watch started is left to the manual import. Runs from its creation until the program
    /// closes, and starts over on the folders the settings page saves; the cached statistics are
    /// flushed meanwhile by SavePlayersManager, and the hands count as built once they are.
    /// </summary>
    public class AutoImportWorker : IDisposable
    {
        private readonly object sync = new object();
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        /// <summary>
        /// For each file, how much of it was read: up to the end of its last complete hand.
        /// </summary>
        private readonly Dictionary<string, long> readLengths = new Dictionary<string, long>();

        private BlockingCollection<string> changedFiles;
        private Thread thread;
        private SavePlayersManager savePlayersManager;

        public AutoImportWorker()
        {
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x => Stop(), true);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(OnConfigAutoImportSaved, true);
            Start();
        }

        public static bool IsStarted { get; private set; }

        public void Start()
        {
            lock (sync)
            {
                if (thread != null)
                    return;

                foreach (string directory in ConfigAutoImport.I.HandHistoryDirectories)
                {
                    if (!Directory.Exists(directory))
                        continue;

                    foreach (string file in HandsFromFilesProvider.GetHhFiles(directory))
                        readLengths[file] = new FileInfo(file).Length;

                    var watcher = new FileSystemWatcher(directory)
                    {
                        IncludeSubdirectories = true,
                        NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size
                    };
                    watcher.Created += OnFileChanged;
                    watcher.Changed += OnFileChanged;
                    watcher.Renamed += OnFileChanged;
                    watcher.EnableRaisingEvents = true;
                    watchers.Add(watcher);
                }

                changedFiles = new BlockingCollection<string>();
                thread = new Thread(ImportChangedFiles) { IsBackground = true, Name = "AutoImport" };
                thread.Start();
                savePlayersManager = savePlayersManager ?? new SavePlayersManager(ImportHelper.BuildStatsHelpers);
                IsStarted = true;
            }
        }

        /// <summary>
        /// Ends the watch after the files already reported, and writes the statistics built.
        /// </summary>
        public void Stop()
        {
            Thread stopped;
            lock (sync)
            {
                if (thread == null)
                    return;
                watchers.ForEach(x => x.Dispose());
                watchers.Clear();
                changedFiles.CompleteAdding();
                stopped = thread;
                thread = null;
                IsStarted = false;
            }

            stopped.Join();
            savePlayersManager.Dispose();
            savePlayersManager = null;
            ImportHelper.SaveStatistics();
        }

        public void Dispose() => Stop();

        /// <summary>
        /// A running watch starts over on the folders saved; a stopped one stays stopped.
        /// </summary>
        private void OnConfigAutoImportSaved(ConfigAutoImport config)
        {
            if (thread == null)
                return;
            Stop();
            Start();
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            if (!HhFileFormatHelper.HasSupportedHhFileFormat(e.FullPath))
                return;
            try
            {
                changedFiles.Add(e.FullPath);
            }
            catch (InvalidOperationException)
            {
                // Reported after Stop.
            }
        }

        private void ImportChangedFiles()
        {
            foreach (string file in changedFiles.GetConsumingEnumerable())
            {
                try
                {
                    ImportFile(file);
                }
                catch (Exception ex)
                {
                    LogSessions.Import.LogExceptionUnique("in AutoImportWorker.ImportFile " + file, ex, null, Gurock.SmartInspect.Level.Warning);
                }
            }
        }

        /// <summary>
        /// Reads what was added to the file since it was last read. A text file is read up to its
        /// last blank line, so a hand still being written waits for the next change; an XML file
        /// is read whole (its hands already stored are duplicates).
        /// </summary>
        private void ImportFile(string file)
        {
            if (!File.Exists(file))
                return;

            string text;
            bool isXml = file.EndsWith(".xml");
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                long start = isXml || !readLengths.TryGetValue(file, out long read) || read > stream.Length ? 0 : read;
                stream.Position = start;
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    text = reader.ReadToEnd();

                if (!isXml)
                {
                    int end = LastBlankLineEnd(text);
                    text = text.Substring(0, end);
                    readLengths[file] = start + Encoding.UTF8.GetByteCount(text);
                }
            }

            IRegHelper regHelper = Workflow.Get<IRegHelper>();
            foreach (string hh in HandsFromFilesProvider.SplitToHands(file, text))
            {
                Hand hand = Hand.FromHandHistory(hh, null, regHelper);
                if (hand == null || hand.GameNumber == 0 || !ImportHelper.StoreHand(hand))
                    continue;

                BuildStatsHelper helper = ImportHelper.BuildStatsHelpers.Value;
                try
                {
                    helper.HandleHand(hand, true, true);
                }
                catch (HandHandlingException)
                {
                }

                Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            }
        }

        /// <summary>
        /// The length of the text up to and with its last empty line; 0 when it has none.
        /// </summary>
        private static int LastBlankLineEnd(string text)
        {
            int index = Math.Max(text.LastIndexOf("\n\r\n", StringComparison.Ordinal), text.LastIndexOf("\n\n", StringComparison.Ordinal));
            if (index < 0)
                return 0;
            return text[index + 1] == '\r' ? index + 3 : index + 2;
        }
    }
}
