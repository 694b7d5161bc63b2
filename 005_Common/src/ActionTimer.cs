using System;
using System.Timers;

namespace Common
{
    /// <summary>
    /// A System.Timers.Timer whose Elapsed work is Action(). Subclasses can override Action, and
    /// elapsed callbacks run on thread-pool threads.
    /// </summary>
    public class ActionTimer: Timer
    {
        readonly Action _updAction;

        /// <summary>
        /// A timer of the given interval (ms) that runs Action, or updAction when given, each time
        /// it elapses; it is started with Launch.
        /// </summary>
        public ActionTimer(double interval, Action updAction = null)
            : base(interval)
        {
            _updAction = updAction;
            Elapsed += OnElapsed;
        }

        /// <summary>
        /// Starts the timer and returns it so creation and start can be chained.
        /// </summary>
        public ActionTimer Launch()
        {
            Start();
            return this;
        }

        public virtual void Action()
        {
            _updAction?.Invoke();
        }

        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            Action();
        }
    }
}
