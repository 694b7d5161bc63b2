using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Start of the helpers' part: an event aggregator handed in by a host becomes the one that
    /// every publisher and subscriber reaches.
    /// </summary>
    public class CommonModule
    {
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            if (eventAggregator != null)
                Workflow.EventAggregator.Instance = eventAggregator;
        }
    }
}
