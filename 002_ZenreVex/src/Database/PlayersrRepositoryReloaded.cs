using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Published by a PlayersRepository (the payload) when it has read the players again.
    /// </summary>
    public class PlayersrRepositoryReloaded : CompositePresentationEvent<object>
    {
    }
}
