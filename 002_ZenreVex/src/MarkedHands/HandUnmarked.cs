using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Raised when the user unmarked a hand.
    /// </summary>
    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
    }
}
