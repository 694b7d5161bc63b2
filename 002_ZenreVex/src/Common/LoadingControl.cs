/*
 * A Border that shows a progress ring while the attached IRequireLoad runs Load on a pool task,
 * then swaps in Content through AnimateOpacity. On the first Loaded event it also subscribes to
 * ReloadRequested, which puts the ring back, runs Reload off the UI thread and swaps Content in
 * again. IRequireLoad and Content must be set before the control is loaded.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common;
using MaterialDalronexDesign;
using MaterialDalronexDesign.Controls;

namespace ZenreVex.Common
{
    public class LoadingControl : Border
    {
        /// <summary>
        /// Shows the progress ring until IRequireLoad has loaded, then the content.
        /// </summary>
        public LoadingControl()
        {
            ProgressRing = new MaterialProgressRing();
            Child = ProgressRing;
            Loaded += Border_Initialized;
        }

        #region Properties

        public MaterialProgressRing ProgressRing { get; set; }

        private bool isDelayedLoadingPerformed;
        public bool IsDelayedLoadingPerformed
        {
            get => isDelayedLoadingPerformed;
            set => isDelayedLoadingPerformed = value;
        }
        public FrameworkElement Content { get; set; }

        public IRequireLoad IRequireLoad { get; set; }

        #endregion Properties

        #region Events handlers

        private void Border_Initialized(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; the flag stops a
            // second subscription and a second Load.
            if (IsDelayedLoadingPerformed)
                return;

            IRequireLoad.ReloadRequested += async () =>
            {
                Child = ProgressRing;
                // Reload runs on a pool thread so the spinner keeps animating meanwhile.
                // As with Load, the content is shown again even when Reload throws.
                try
                {
                    await Task.Factory.StartNew(() => IRequireLoad.Reload());
                }
                catch
                {
                }
                Child = Content.AnimateOpacity(200, 0, 1);
            };

            IsDelayedLoadingPerformed = true;

            // The continuation runs whether Load completes or faults, so Content always appears.
            // It sets Child through DispatcherHelper because the pool thread must not touch the
            // element.
            _ = Task.Factory.StartNew(() => IRequireLoad.Load())
                .ContinueWith(t => DispatcherHelper.Invoke(() =>
                {
                    Child = Content.AnimateOpacity(200, 0, 1);
                }));
        }

        #endregion
    }
}
