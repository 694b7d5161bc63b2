/*
 * Tracks a statistics build's progress for display. Worker callbacks update a hand counter, an
 * error counter, flags and a stopwatch, and ProgressChanged fires on each lifecycle step and also
 * from a timer. OnPreviewStarted restarts the timing, OnStopped or OnCompleted ends it, and
 * Dispose stops the timer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a statistics build for the progress view: hands handled of the hands to build,
    /// speed and elapsed time. Reports progress twice a second while alive; dispose it at the end.
    /// </summary>
    public class BuildStatsWorkerObserver : IBuildStatsWorkerObserver, IProgressObserver, IDisposable
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly Timer _timer;
        private int _handsProcessedCount;

        public BuildStatsWorkerObserver(int handsCountToImport)
        {
            HandsCountToImport = handsCountToImport;
            // The first tick comes after 500 ms and then every 500 ms on a thread-pool thread, so
            // ProgressChanged handlers may run off the UI thread and keep firing until Dispose.
            _timer = new Timer(_ => Raise(), null, 500, 500);
        }

        public event Action ProgressChanged;

        /// <summary>
        /// Raised once, by the first hand handled.
        /// </summary>
        public event Action FirstItemHandled;

        public int HandsCountToImport { get; set; }
        public int HandsProcessedCount => _handsProcessedCount;
        public int ErrorsCount { get; private set; }
        public bool IsWorking { get; private set; }
        public bool IsSavingPlayers { get; private set; }
        public string CurrentOperationDescription { get; set; }
        public bool PerformingProgresslessOperation { get; set; }
        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        /// <summary>
        /// Hands per second since the start.
        /// </summary>
        public double Speed => _stopwatch.Elapsed.TotalSeconds > 0 ? HandsProcessedCount / _stopwatch.Elapsed.TotalSeconds : 0;

        /// <summary>
        /// For example, 150 of 600 hands gives 25; more hands handled than expected is capped at
        /// 100, and an expected count of zero gives 0.
        /// </summary>
        public double ProgressPercents => HandsCountToImport > 0 ? Math.Min(100, HandsProcessedCount * 100.0 / HandsCountToImport) : 0;

        public void OnItemHandled(Hand item)
        {
            // Interlocked keeps the count exact when hands are handled on several threads, and
            // only the call that takes it from 0 to 1 raises FirstItemHandled.
            if (Interlocked.Increment(ref _handsProcessedCount) == 1)
                FirstItemHandled?.Invoke();
        }

        public void OnPreviewStarted()
        {
            IsWorking = true;
            // Restart zeroes the elapsed time, so Speed and ElapsedTime measure only this run.
            _stopwatch.Restart();
            Raise();
        }

        public void OnStarted() => Raise();

        public void OnPreviewStopped() => Raise();

        public void OnStopped() => OnEnded();

        public void OnCompleted() => OnEnded();

        public void OnPreviewSavePlayersCache()
        {
            IsSavingPlayers = true;
            Raise();
        }

        public void OnPlayersCacheSaved()
        {
            IsSavingPlayers = false;
            Raise();
        }

        public void OnErrorInHand(Hand hand) => ErrorsCount++;

        public void Dispose()
        {
            _timer.Dispose();
            _stopwatch.Stop();
        }

        /// <summary>
        /// Stop and completion end the same way: the stopwatch freezes, so Speed and ElapsedTime
        /// keep their final values.
        /// </summary>
        private void OnEnded()
        {
            IsWorking = false;
            _stopwatch.Stop();
            Raise();
        }

        private void Raise() => ProgressChanged?.Invoke();
    }
}
