/*
 * Tracks one parallel build-stats run: it counts handled hands and errors, keeps working, stopping
 * and saving flags, times the players-cache save, and passes start, stop and completion on to the
 * controller. Controller must be set before OnStarted, OnPreviewStopped, OnStopped or OnCompleted
 * runs, because each of them calls it.
 */
using Common;
using System.Diagnostics;

namespace ZenreVex.Import
{
    public class BuildStatsWorkerPararrelObserver : IBuildStatsWorkerObserver
    {
        public int HandsProcessedCount;
        public bool IsWorking;
        public bool IsStopping;
        public bool IsSavingPlayers;
        public int ErrorsCount;
        public Stopwatch SavingPlayersClock = new Stopwatch();
        private BuildStatsWorkerObserversController _controller;
        public BuildStatsWorkerObserversController Controller
        {
            get => _controller;
            set => _controller = value;
        }

        public void OnItemHandled(ParseAndProcess.Hand item)
        {
            HandsProcessedCount++;
        }

        public void OnPreviewStarted()
        {
            IsWorking = true;
        }

        public void OnStarted()
        {
            Controller.OnBswStarted(this);
        }


        public void OnPreviewStopped()
        {
            // Set before the controller is told, so the controller already sees this observer as
            // stopping.
            IsStopping = true;
            Controller.OnBswPreviewStop(this);
        }
        public void OnStopped()
        {
            // Both flags are cleared before the controller is notified, both here and in
            // OnCompleted.
            IsWorking = false;
            IsStopping = false;
            Controller.OnBswStopped(this);
        }

        public void OnCompleted()
        {
            IsWorking = false;
            IsStopping = false;
            Controller.OnBswCompleted(this);
        }

        public void OnPreviewSavePlayersCache()
        {
            IsSavingPlayers = true;
            // Restart sets the elapsed time back to zero, so each save is timed on its own.
            SavingPlayersClock.Restart();
        }

        public void OnPlayersCacheSaved()
        {
            SavingPlayersClock.Stop();
            Logger.Main.WatchDouble("SavinglayersCacheParallelTime", SavingPlayersClock.Elapsed.TotalSeconds);
            IsSavingPlayers = false;
        }

        public void OnErrorInHand(ParseAndProcess.Hand hand)
        {
            ErrorsCount++;
        }
    }
}
