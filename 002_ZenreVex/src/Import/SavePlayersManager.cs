/*
 * Flushes every thread's stats cache and saves progress, both on a repeating timer and when a
 * memory limit is reported. A timer tick or a MemoryMonitor limit event runs SavePlayers on a pool
 * task and blocks until it ends, keeping the task in savingTask so WaitUntillSavePlayersFininshed
 * can block on it. SavePlayers holds a lock for the whole save, pauses the monitor, and then waits
 * and collects garbage before restarting it. The class also implements the monitor's policy
 * through IsOutOfMemoryLimit. Dispose sets isExiting, after which neither handler starts a save,
 * and releases the timer and the monitor.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using Timer = System.Timers.Timer;

namespace ZenreVex.Import
{
    public class SavePlayersManager : IDisposable, IMemoryLimitReachedPolicy
    {
        /// <summary>
        /// One BuildStatsHelper per thread; SavePlayers walks all of their Values, so every
        /// thread's cache is flushed in the same save.
        /// </summary>
        private readonly ThreadLocal<BuildStatsHelper> buildStatsHelper;
        private readonly MemoryMonitor memoryMonitor;
        private readonly Timer SavePlayersTimer;
        /// <summary>
        /// True while SavePlayers runs; both handlers read it without taking the lock, to skip
        /// starting a second save.
        /// </summary>
        public bool IsSavingPlayers;
        private readonly object syncSavePlayersObject;
        private bool isExiting;
        public bool CriticalMemoryMode;
        /// <summary>
        /// Holds the task of a save started by a handler, and null otherwise; calling SavePlayers
        /// directly does not set it.
        /// </summary>
        private Task savingTask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SavePlayersManager(ThreadLocal<BuildStatsHelper> buildStatsHelper)
        {
            this.syncSavePlayersObject = new object();
            this.buildStatsHelper = buildStatsHelper;
            // The manager hands itself over as the IMemoryLimitReachedPolicy, which it implements
            // with IsOutOfMemoryLimit.
            memoryMonitor = new MemoryMonitor(this, 3000, LogSessions.Import);
            memoryMonitor.MemoryLimitReached += MemoryMonitor_MemoryLimitReached;

            // The setting is in seconds while Timer.Interval is in milliseconds, so 300 s becomes
            // 300000 ms; the timer auto-resets and keeps firing until disposed.
            SavePlayersTimer = new Timer() { Interval = ConfigImport.SavePlayersCacheIntervalSec * 1000 };
            SavePlayersTimer.Elapsed += SavePlayersTimer_Tick;

            // Both are started only after their handlers are attached, so no early event goes
            // unhandled.
            memoryMonitor.Start();
            SavePlayersTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WaitUntillSavePlayersFininshed()
        {
            // Returns at once when no handler-started save is running.
            savingTask?.Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SavePlayers()
        {
            // The lock serializes saves with one another and with Dispose, which takes the same
            // lock.
            lock (syncSavePlayersObject)
            {
                LogSessions.Import.EnterMethod("SavePlayersManager.SavePlayers");
                this.IsSavingPlayers = true;
                var stopWatch = Stopwatch.StartNew();

                try
                {
                    // All also returns true for an empty sequence, so with no tracked helpers the
                    // save is skipped.
                    if (buildStatsHelper.Values.All(x => x.PsdCache.IsEmpty))
                    {
                        LogSessions.Import.LogWarning("Skipping SavePlayers because PsdCaches are empty");
                    }
                    else
                    {
                        // The monitor is paused so the flush does not trigger itself again;
                        // OnSavingPlayersFinished restarts it, even when the flush fails.
                        this.memoryMonitor.Stop();
                        try
                        {
                            // Every cache is flushed before any helper saves its progress.
                            buildStatsHelper.Values.ForEach(x => x.PsdCache.FlushAllItems());
                            buildStatsHelper.Values.ForEach(x => x.SaveProgress());
                        }
                        finally
                        {
                            // Blocks inside the lock for at least the 1.5 s delay plus the
                            // collection; each ContinueWith step runs whatever the outcome of the
                            // step before it.
                            Task.Delay(1500).ContinueWith(t => GCHelper.CollectAndLog()).ContinueWith(this.OnSavingPlayersFinished).Wait();
                        }
                    }
                }
                finally
                {
                    // A failed save clears the flag too, so later timer and memory saves still run.
                    stopWatch.Stop();
                    this.IsSavingPlayers = false;
                }
                // Logged only when the save returns normally; an exception leaves the method
                // before this point.
                LogSessions.Import.LeaveMethod($"SavePlayersManager.SavePlayers, {stopWatch.ElapsedMilliseconds}ms");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SavePlayersTimer_Tick(object sender, ElapsedEventArgs e)
        {
            // Ticks already queued on the pool after Dispose end here.
            if (isExiting)
            {
                return;
            }

            if (IsSavingPlayers)
            {
                return;
            }

            LogSessions.Import.LogMessage("Going to save players by timer tick");
            // The tick thread waits for the save, and in the meantime
            // WaitUntillSavePlayersFininshed can join the same task.
            savingTask = Task.Run(() => SavePlayers());
            savingTask.Wait();
            savingTask = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MemoryMonitor_MemoryLimitReached(MemoryEventArgs obj)
        {
            if (obj.OverpassMemoryLimit)
            {
                LogSessions.Import.LogWarning($"Memory limit reached: {obj}");
            }
            else
            {
                LogSessions.Import.LogWarning($"Memory limit reached WITHOUR OVERPASS LIMITS: {obj}");
            }

            // Limit events are still logged during a save or after Dispose, but they start no
            // save.
            if (this.IsSavingPlayers || isExiting)
            {
                return;
            }

            // Only an event without OverpassMemoryLimit switches critical mode on, and this class
            // never sets it back to false.
            if (!CriticalMemoryMode
                && !obj.OverpassMemoryLimit)
            {
                this.CriticalMemoryMode = true;
            }

            LogSessions.Import.LogMessage("Going to save players because memory limit reached");

            this.savingTask = Task.Run(() => SavePlayers());
            this.savingTask.Wait();
            this.savingTask = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Taking the save lock makes Dispose wait for a running save; the isExiting check
            // turns repeat calls into no-ops.
            lock (syncSavePlayersObject)
            {
                if (!isExiting)
                {
                    isExiting = true;
                    if (memoryMonitor != null)
                    {
                        memoryMonitor.Dispose();
                    }

                    if (SavePlayersTimer != null)
                    {
                        SavePlayersTimer.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Lower available memory allows less used memory. For example, with 1500 available and
        /// 5200 used, the first three checks fail and the fourth (1500 &lt; 2000, 5200 &gt; 5000)
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb)
        {
            if (usedMemoryMb > 8000)
            {
                return true;
            }

            if (availableMemoryMb < 500 && usedMemoryMb > 1500)
            {
                return true;
            }

            if (availableMemoryMb < 1000 && usedMemoryMb > 3000)
            {
                return true;
            }

            if (availableMemoryMb < 2000 && usedMemoryMb > 5000)
            {
                return true;
            }

            if (availableMemoryMb < 3000 && usedMemoryMb > 6000)
            {
                return true;
            }

            if (availableMemoryMb < 4000 && usedMemoryMb > 7000)
            {
                return true;
            }

            // Below 200 available the result is true whatever the usage; with 150 available and
            // 100 used, only this check holds.
            return availableMemoryMb < 200;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSavingPlayersFinished(Task t)
        {
            // Takes a Task only to fit ContinueWith; it restarts the monitor that SavePlayers
            // paused.
            this.memoryMonitor.Start();
        }
    }
}
