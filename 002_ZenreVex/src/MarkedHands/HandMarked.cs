using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Published with the hand when the user marks it.
    /// </summary>
    public class HandMarked : CompositePresentationEvent<Hand>
    {
    }
}
