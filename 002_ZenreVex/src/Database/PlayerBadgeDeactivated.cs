using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Raised when a player's active badge expression is no longer true.
    /// </summary>
    public class PlayerBadgeDeactivated : CompositePresentationEvent<PlayersBadgeEventArgs>
    {
    }
}
