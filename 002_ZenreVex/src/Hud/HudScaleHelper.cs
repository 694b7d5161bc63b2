using System.Windows;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Hud
{
    /// <summary>
    /// With HUD scaling on, a HUD is laid out on a table of the base size and stretched to the real
    /// table window, so the stats keep their places whatever the window's size.
    /// </summary>
    public static class HudScaleHelper
    {
        public static readonly Size BaseTableSize = new Size(800, 600);

        public static bool IsHudScalingNeeded => ConfigHudGeneral.I.EnableHudScaling;

        /// <summary>
        /// Logs how many screen pixels one WPF unit takes (the system DPI over 96).
        /// </summary>
        public static void LogCurrentScaleFactor(SessionAdvanced log)
        {
            log.LogMessage($"DPI scale factor = {1.0.FromDpiPixelsToPixels()}");
        }
    }
}
