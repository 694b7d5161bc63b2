/*
 * Tracks one range report build for the UI. The build's code calls the On… methods in the order
 * they run. Each call updates the counters, the operation text or the working flags, and every
 * call except OnPlayerFound raises ProgressChanged so a listener can reread ProgressPercents,
 * ElapsedTime and the rest. The stopwatch restarts when finding starts and stops when saving
 * completes, so ElapsedTime covers saving as well.
 */
using System;
using System.Diagnostics;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts a range report build's progress: finding players is the first half (one step per
    /// player of the database), loading the found players' data the second; saving has no
    /// measurable progress. The build runs from OnFindingPlayersStarted to OnSavingCompleted.
    /// </summary>
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressObserver
    {
        /// <summary>
        /// The database's player count, used as the denominator of the finding half.
        /// </summary>
        private readonly int _playersCount;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public RangeReportBuildObserver(int playersCount)
        {
            _playersCount = playersCount;
        }

        public event Action ProgressChanged;

        public int PlayersProcessedWhileFinding { get; private set; }
        public int PlayersFound { get; private set; }
        public int LoadedPlayers { get; private set; }
        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        public bool IsWorking { get; private set; }
        public string CurrentOperationDescription { get; private set; }
        public bool PerformingProgresslessOperation { get; private set; }

        public double ProgressPercents
        {
            get
            {
                // Each half is a fraction capped at 1 and weighted 50. With 200 players, 100
                // processed, 40 found and 10 loaded, the result is 50 * 0.5 + 50 * 0.25 = 37.5. An
                // empty database counts finding as done. When nobody is found the loading half
                // stays 0, so the value rests at 50.
                double finding = _playersCount > 0 ? Math.Min(1, (double)PlayersProcessedWhileFinding / _playersCount) : 1;
                double loading = PlayersFound > 0 ? Math.Min(1, (double)LoadedPlayers / PlayersFound) : 0;
                return 50 * finding + 50 * loading;
            }
        }

        public void OnFindingPlayersStarted()
        {
            _stopwatch.Restart();
            IsWorking = true;
            CurrentOperationDescription = "Finding players";
            Raise();
        }

        public void OnFindingPlayerProcessed()
        {
            PlayersProcessedWhileFinding++;
            Raise();
        }

        /// <summary>
        /// Raises nothing, because the builder calls OnFindingPlayerProcessed right after and that
        /// call's event carries the new count.
        /// </summary>
        public void OnPlayerFound()
        {
            PlayersFound++;
        }

        public void OnFindingPlayersCompleted()
        {
            Raise();
        }

        public void OnLoadingDataStarted()
        {
            CurrentOperationDescription = "Loading players data";
            Raise();
        }

        public void OnPlayersDataLoaded()
        {
            LoadedPlayers++;
            Raise();
        }

        public void OnLoadingDataCompleted()
        {
            Raise();
        }

        public void OnSavingStarted()
        {
            CurrentOperationDescription = "Saving";
            // Flags that ProgressPercents does not move while saving runs.
            PerformingProgresslessOperation = true;
            Raise();
        }

        public void OnSavingCompleted()
        {
            _stopwatch.Stop();
            PerformingProgresslessOperation = false;
            IsWorking = false;
            CurrentOperationDescription = null;
            Raise();
        }

        private void Raise()
        {
            ProgressChanged?.Invoke();
        }
    }
}
