using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published after an entity of type T was removed from its repository and its file deleted.
    /// </summary>
    public class MultiEntityDeleted<T> : CompositePresentationEvent<T> where T : MultiEntity
    {
    }
}
