using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex
{
    /// <summary>
    /// The dark rounded panel that holds a page of the licence views.
    /// </summary>
    public class MainPanel : Border
    {
        private static readonly Brush PanelBackground = CreateBackground();

        public MainPanel()
        {
            Background = PanelBackground;
            CornerRadius = new CornerRadius(4);
        }

        private static Brush CreateBackground()
        {
            var brush = new SolidColorBrush(Color.FromRgb(0x30, 0x30, 0x30));
            brush.Freeze();
            return brush;
        }
    }
}
