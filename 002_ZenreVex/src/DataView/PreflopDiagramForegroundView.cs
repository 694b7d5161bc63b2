using System.Windows.Controls;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Used as the foreground target for sizes that show cell abbreviations.
    /// </summary>
    public class PreflopDiagramForegroundView : Grid
    {
    }
}
