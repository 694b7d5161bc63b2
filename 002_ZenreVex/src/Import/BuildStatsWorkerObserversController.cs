using System.Collections.Generic;

namespace ZenreVex.Import
{
    /// <summary>
    /// Joins the observers of parallel statistics workers into one outer observer: it starts with
    /// the first worker and stops or completes when the last one has.
    /// </summary>
    public class BuildStatsWorkerObserversController
    {
        private readonly IWorkerObserver _observer;
        private readonly HashSet<BuildStatsWorkerPararrelObserver> _working = new HashSet<BuildStatsWorkerPararrelObserver>();
        private bool _stopped;

        public BuildStatsWorkerObserversController(IWorkerObserver observer)
        {
            _observer = observer;
        }

        public void OnBswStarted(BuildStatsWorkerPararrelObserver worker)
        {
            lock (_working)
            {
                if (_working.Count == 0)
                {
                    _stopped = false;
                    _observer?.OnStarted();
                }
                _working.Add(worker);
            }
        }

        /// <summary>
        /// The outer observer hears of the first stop request only.
        /// </summary>
        public void OnBswPreviewStop(BuildStatsWorkerPararrelObserver worker)
        {
            lock (_working)
            {
                if (!_stopped)
                {
                    _stopped = true;
                    _observer?.OnPreviewStopped();
                }
            }
        }

        public void OnBswStopped(BuildStatsWorkerPararrelObserver worker) => OnBswEnded(worker, true);

        public void OnBswCompleted(BuildStatsWorkerPararrelObserver worker) => OnBswEnded(worker, false);

        private void OnBswEnded(BuildStatsWorkerPararrelObserver worker, bool stopped)
        {
            lock (_working)
            {
                _stopped |= stopped;
                if (!_working.Remove(worker) || _working.Count > 0)
                    return;
                if (_stopped)
                    _observer?.OnStopped();
                else
                    _observer?.OnCompleted();
            }
        }
    }
}
