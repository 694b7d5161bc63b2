/*
 * Runs the same pull-and-handle loop on several tasks at once, all sharing one enumerator. Start
 * launches the tasks and returns without waiting. Each task exits when the items run out or a stop
 * is requested, and the last task to finish raises Stopped or Completed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorkerThreaded<T> : EnumerationWorker<T>
    {
        private readonly int _threadsCount;
        private List<Task> _tasks;

        protected EnumerationWorkerThreaded(IEnumerator<T> enumerator, int threadsCount)
            : base(enumerator)
        {
            _tasks = new List<Task>();
            _threadsCount = threadsCount;
        }

        public override void Start()
        {
            // Neither EnumerationWorker.Start nor Worker.Start is called, so the observer
            // callbacks are raised here.
            if (WorkerObserver != null)
            {
                WorkerObserver.OnPreviewStarted();
            }
            if (IsStopping)
            {
                throw new InvalidOperationException(
                    "Tying to start EnumerationWorker while it is stopping");
            }
            for (int i = 0; i < _threadsCount; i++)
            {
                // Tasks start 100 ms apart, so with four threads the loop takes about 400 ms
                // before OnStarted is raised.
                Thread.Sleep(100);
                Task task = Task.Factory.StartNew(WorkerThread);
                // The task is added before its continuation is registered, so OnTaskCompleted can
                // find and remove it even if the task has already finished.
                lock (_tasks)
                {
                    _tasks.Add(task);
                }
                // ContinueWith with no options runs whether the task ran to completion or faulted,
                // so a Handle that throws still removes its task.
                task.ContinueWith(OnTaskCompleted);
            }
            OnStarted();
        }

        public void WorkerThread()
        {
            while (true)
            {
                if (StopRequested)
                {
                    return;
                }
                T item = default(T);
                lock (Enumerator)
                {
                    if (Enumerator.MoveNext() == false)
                    {
                        return;
                    }
                    item = Enumerator.Current;
                }
                Handle(item);
                OnItemHandled(item);
            }
        }

        /// <summary>
        /// Continuations run on different threads, so the list is modified under a lock.
        /// </summary>
        public void OnTaskCompleted(Task task)
        {
            bool last;
            lock (_tasks)
            {
                _tasks.Remove(task);
                last = _tasks.Count == 0;
            }
            if (last)
            {
                if (StopRequested)
                {
                    StopRequested = false;
                    OnStopped();
                    IsStopping = false;
                }
                else
                {
                    OnCompleted();
                }
            }
        }
    }
}
