/*
 * Built with 10000 passed to its ActionTimer base. Its Action reads ThreadPool.GetAvailableThreads
 * and records the free worker and completion-port thread counts on the main log session.
 */
using System.Threading;
using Common;

namespace ZenreVex.Common
{
    public class ThreadPoolLogger : ActionTimer
    {
        public ThreadPoolLogger() : base(10000)
        {
        }

        public override void Action()
        {
            int workerThreads = 0;
            ThreadPool.GetAvailableThreads(out workerThreads, out int asyncThreads);
            LogSessions.Main.WatchInt("Available threads: workerThreads", workerThreads);
            LogSessions.Main.WatchInt("Available threads: asyncThreads", asyncThreads);
        }
    }
}
