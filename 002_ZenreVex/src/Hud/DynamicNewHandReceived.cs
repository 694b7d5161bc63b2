using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    /// <summary>
    /// EventAggregator message. Raised when a new dynamic hand is received
    /// </summary>
    public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
    {

    }
}
