/*
 * Base lifecycle for import workers. Start and Stop change flags under LockObject and tell the
 * observer. OnStarted, OnStopped and OnCompleted each raise their event before calling the
 * observer. The subclasses shown do the actual work, poll StopRequested and clear IsStopping once
 * they stop.
 */
using System;
using System.Windows.Threading;

namespace ZenreVex.Import
{
    public abstract class Worker
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event Action<Worker> Started = w => { };
        public event Action<Worker> Stopped = w => { };
        public event Action<Worker> Completed = w => { };

        public IWorkerObserver WorkerObserver;
        public bool IsStopping;

        protected object LockObject = new object();
        protected bool StopRequested { get; set; }

        public virtual void Start()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                {
                    WorkerObserver.OnPreviewStarted();  
                }
                // A start is refused while an earlier stop is still in progress.
                if (IsStopping)
                {
                    throw new InvalidOperationException(
                        "Tying to start EnumerationWorker while it is stopping");
                }
                StopRequested = false;
                OnStarted();
            }
        }

        public virtual void Stop()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                {
                    WorkerObserver.OnPreviewStopped();  
                }
                IsStopping = true;
                // Stop only sets these flags and returns without waiting. The running loop sees
                // StopRequested between items.
                StopRequested = true;
            }
        }

        protected virtual void OnStarted()
        {
            Started(this);
            if (WorkerObserver != null)
            {
                WorkerObserver.OnStarted();
            }
        }

        protected virtual void OnCompleted()
        {
            Completed(this);
            if (WorkerObserver != null)
            {
                WorkerObserver.OnCompleted();
            }
        }

        protected virtual void OnStopped()
        {
            Stopped(this);
            if (WorkerObserver != null)
            {
                WorkerObserver.OnStopped();
            }
        }
    }
}
