/*
 * Polls memory on a thread-pool timer between Start and Stop. On each tick it reads available and
 * used megabytes from MemoryProvider, asks the policy whether they pass its limit, and checks the
 * runtime's GC memory load. If either trips, it raises MemoryLimitReached on the timer thread.
 * Dispose ends the timer.
 */
using System;
using System.Threading;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// Measures memory every interval while started and raises MemoryLimitReached when the policy
    /// finds the program over its limit or the runtime reports a high memory load.
    /// </summary>
    public class MemoryMonitor : IDisposable
    {
        private readonly IMemoryLimitReachedPolicy policy;
        private readonly int intervalMs;
        private readonly Session log;
        private readonly MemoryProvider memoryProvider = new MemoryProvider();
        private readonly Timer timer;

        public event Action<MemoryEventArgs> MemoryLimitReached;

        public MemoryMonitor(IMemoryLimitReachedPolicy policy, int intervalMs, Session log)
        {
            this.policy = policy;
            this.intervalMs = intervalMs;
            this.log = log;
            // The timer is created stopped (due time and period infinite), so no check runs until
            // Start is called.
            timer = new Timer(_ => Check(), null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// The first check comes one interval after Start, then one every interval.
        /// </summary>
        public void Start() => timer.Change(intervalMs, intervalMs);

        public void Stop() => timer.Change(Timeout.Infinite, Timeout.Infinite);

        public void Dispose() => timer.Dispose();

        private void Check()
        {
            try
            {
                var args = new MemoryEventArgs
                {
                    AvailableMemoryMb = (float)memoryProvider.GetAvailableMemoryMb(),
                    UsedMemoryMb = (float)memoryProvider.GetUsedMemory()
                };
                args.OverpassMemoryLimit = policy.IsOutOfMemoryLimit(args.AvailableMemoryMb, args.UsedMemoryMb);

                GCMemoryInfo info = GC.GetGCMemoryInfo();
                // A zero threshold means the runtime gave no figure, so only the policy decides
                // then.
                bool highLoad = info.HighMemoryLoadThresholdBytes > 0 && info.MemoryLoadBytes >= info.HighMemoryLoadThresholdBytes;

                if (args.OverpassMemoryLimit || highLoad)
                    MemoryLimitReached?.Invoke(args);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, because one escaping a timer callback
                // would end the process; with a null log it is silently dropped.
                log?.LogException("in MemoryMonitor.Check", ex);
            }
        }
    }
}
