using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published (with a null payload) when the application starts shutting down.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
