using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published after an entity of type T was written to its file.
    /// </summary>
    public class MultiEntitySaved<T> : CompositePresentationEvent<T> where T : MultiEntity
    {
    }
}
