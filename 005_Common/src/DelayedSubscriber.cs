/*
 * Debounces events: each OnEvent call waits IntervalMs, then runs the action with its own argument
 * only if no later call has arrived in the meantime.
 */
using System;
using System.Threading.Tasks;

namespace Common
{
    public class DelayedSubscriber<T>
    {
        private readonly Action<T> _action;
        public int IntervalMs;
        private object _tag = null;

        public DelayedSubscriber(Action<T> action)
        {
            IntervalMs = 2000;
            _action = action;
        }

        public void OnEvent(T arg)
        {
            // A fresh object per call marks the latest event; with the default 2000 ms, calls at 0
            // and 500 ms run the action once, about 2500 ms in.
            var tag = new object();
            _tag = tag;
            Task.Delay(IntervalMs).ContinueWith(a =>
            {
                if (tag == _tag)
                    _action(arg);
            });
        }
    }
}
