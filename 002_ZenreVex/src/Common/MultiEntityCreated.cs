using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published after a new entity of type T was added to its repository.
    /// </summary>
    public class MultiEntityCreated<T> : CompositePresentationEvent<T> where T : MultiEntity
    {
    }
}
