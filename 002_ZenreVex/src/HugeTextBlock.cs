using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex
{
    /// <summary>
    /// Large white text on a MainPanel; the HugeBold and HugeLight styles set its weight.
    /// </summary>
    public class HugeTextBlock : TextBlock
    {
        public HugeTextBlock()
        {
            FontSize = 25;
            Foreground = Brushes.White;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}
