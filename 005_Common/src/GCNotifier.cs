/*
 * Registers for full-GC notices, and a background thread then loops: it waits for an approach
 * notice, tells the observer, waits for completion and tells the observer again. Start is called
 * once to begin. Dispose sets a flag that the loop checks after each timed wait, and it cancels
 * the registration, so pending waits return Canceled.
 */
using System;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Watches for full garbage collections on a background thread and tells the observer of each.
    /// The runtime gives these notices only with concurrent GC turned off; with it on, Start leaves
    /// the notifier idle.
    /// </summary>
    public class GCNotifier : IDisposable
    {
        /// <summary>
        /// Bounds each wait so the loop sees disposal within about a second.
        /// </summary>
        private const int WaitTimeoutMs = 1000;

        private readonly IGCNotifierObserver observer;
        private volatile bool disposed;
        private bool registered;

        public GCNotifier(IGCNotifierObserver observer)
        {
            this.observer = observer;
        }

        public GCNotifier Start()
        {
            try
            {
                // Thresholds of 10 for both generation 2 and the large-object heap.
                GC.RegisterForFullGCNotification(10, 10);
                registered = true;
            }
            catch (InvalidOperationException)
            {
                return this;
            }

            new Thread(Watch) { IsBackground = true, Name = "GCNotifier" }.Start();
            return this;
        }

        private void Watch()
        {
            while (!disposed)
            {
                var status = GC.WaitForFullGCApproach(WaitTimeoutMs);

                // Canceled follows Dispose; NotApplicable means notices are unavailable, so the
                // thread exits.
                if (status == GCNotificationStatus.Canceled || status == GCNotificationStatus.NotApplicable)
                    return;
                if (status != GCNotificationStatus.Succeeded)
                    continue;

                observer.OnFullGCApproach();

                // Keeps waiting for completion until it arrives or the notifier is disposed.
                do
                {
                    status = GC.WaitForFullGCComplete(WaitTimeoutMs);
                } while (status == GCNotificationStatus.Timeout && !disposed);

                if (status == GCNotificationStatus.Succeeded)
                    observer.OnFullGCCompleted();
            }
        }

        public void Dispose()
        {
            disposed = true;

            if (registered)
            {
                registered = false;
                GC.CancelFullGCNotification();
            }
        }
    }
}
