using Microsoft.Practices.Prism.Events;

namespace Common.Workflow
{
    /// <summary>
    /// The program's one event aggregator: subscribers and publishers everywhere reach the same events.
    /// </summary>
    public static class EventAggregator
    {
        public static IEventAggregator Instance = new Microsoft.Practices.Prism.Events.EventAggregator();

        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return Instance.GetEvent<TEventType>();
        }
    }
}
