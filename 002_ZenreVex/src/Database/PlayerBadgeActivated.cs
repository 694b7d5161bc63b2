using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Raised when a player's badge expression becomes true.
    /// </summary>
    public class PlayerBadgeActivated : CompositePresentationEvent<PlayersBadgeEventArgs>
    {
    }
}
