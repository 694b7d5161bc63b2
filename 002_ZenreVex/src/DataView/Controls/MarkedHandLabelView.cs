using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// The mark in the corner of a hand view whose hand the user marked.
    /// </summary>
    public class MarkedHandLabelView : Border
    {
        public MarkedHandLabelView()
        {
            IsHitTestVisible = false;
            Child = new TextBlock
            {
                Text = "\u2605",
                FontSize = 12,
                Foreground = Brushes.Gold
            };
        }
    }
}
