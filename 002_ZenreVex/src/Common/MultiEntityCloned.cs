using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published after an entity of type T was cloned into a new one.
    /// </summary>
    public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>> where T : MultiEntity
    {
    }
}
