using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Delta is the position change of the HUD menu.
    /// </summary>
    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical;
        public Point Delta;
    }

    /// <summary>
    /// EventAggregator message. Raised when user changes position of the HUD menu
    /// </summary>
    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {

    }
}
