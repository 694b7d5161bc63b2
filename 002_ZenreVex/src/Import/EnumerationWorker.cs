/*
 * Handles items from an enumerator one at a time on the calling thread, so Start blocks until the
 * items run out or a stop is requested. A stop is noticed only between items.
 */
using System.Collections.Generic;
using System.Windows.Threading;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorker<T> : Worker
    {
        private IEnumerationWorkerObserver<T> _enumerationWorkerObserver;
        public abstract void Handle(T item);

        private IEnumerator<T> _enumerator;

        public IEnumerationWorkerObserver<T> EnumerationWorkerObserver {
            get => _enumerationWorkerObserver;
            set
            {
                _enumerationWorkerObserver = value;
                // Sets Worker's observer to the same object, so the base class callbacks reach it
                // too.
                WorkerObserver = value;
            }
        }

        public IEnumerator<T> Enumerator { get => _enumerator; set => _enumerator = value; }

        public EnumerationWorker(IEnumerator<T> enumerator)
        {
            Enumerator = enumerator;
        }

        public override void Start()
        {
            lock (LockObject)
            {
                // A start while a stop is pending returns silently here and never reaches the
                // exception in Worker.Start.
                if (IsStopping)
                {
                    return;
                }
                if (EnumerationWorkerObserver != null)
                {
                    EnumerationWorkerObserver.OnPreviewStarted();  
                }
                // LockObject is re-entrant, so base.Start can take it again to reset StopRequested
                // and raise Started.
                base.Start();
            }
            while (StopRequested == false)
            {
                T item = default(T);
                // MoveNext and Current are paired under one lock so workers that share the
                // enumerator cannot interleave. Handle runs outside the lock.
                lock (Enumerator)
                {
                    if (Enumerator.MoveNext() == false)
                    {
                        break;
                    }
                    item = Enumerator.Current;
                }
                Handle(item);
                OnItemHandled(item);
            }
            if (StopRequested)
            {
                StopRequested = false;
                OnStopped();
                IsStopping = false;
                return;
            }
            OnCompleted();
        }

        protected void OnItemHandled(T item)
        {
            if (EnumerationWorkerObserver != null)
            {
                EnumerationWorkerObserver.OnItemHandled(item);
            }
        }
    }
}
