using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Published when the players' statistics have been deleted from the database.
    /// </summary>
    public class StatisticsCleared : CompositePresentationEvent<object>
    {
    }
}
