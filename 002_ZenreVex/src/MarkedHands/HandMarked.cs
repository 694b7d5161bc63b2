using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Raised when the user marked a hand.
    /// </summary>
    public class HandMarked : CompositePresentationEvent<Hand>
    {
    }
}
