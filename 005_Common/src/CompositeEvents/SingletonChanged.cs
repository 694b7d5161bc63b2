using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published when the shared instance of a settings object has been replaced or changed.
    /// </summary>
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }
}
