using System.Windows;
using ZenreVex.DataView;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Delta is the user's position change for the stat item.
    /// </summary>
    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical;
        public Point Delta;
    }

    /// <summary>
    /// EventAggregator message. Raised when user changes position of a StatPageItem on HUD
    /// </summary>
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {

    }
}
