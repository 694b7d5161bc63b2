using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Borderless window of a popup (statistics, hands, charts): sized to its content, always on
    /// top, not in the task bar and not taking the focus from the poker table when shown. It opens
    /// next to the mouse, offset by the given distances and kept on the monitor.
    /// </summary>
    public class PopupWindow : Window
    {
        public PopupWindow() : this(0, 0)
        {
        }

        public PopupWindow(double offsetX, double offsetY)
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Background = "#FF2D2D30".ToBrush();
            Foreground = Brushes.White;
            this.SetToOpenNearMouseToFitMonitor(offsetX, offsetY);
        }

        /// <summary>
        /// Limits the height to the working area of the monitor under the mouse.
        /// </summary>
        public PopupWindow ReduceHeightToFitWorkingArea()
        {
            WindowsPositionHelper.ReduceHeightToFitWorkingArea(this);
            return this;
        }

        public PopupWindow SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
            return this;
        }
    }
}
