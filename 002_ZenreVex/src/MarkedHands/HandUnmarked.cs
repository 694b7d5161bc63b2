using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Published with the hand when the user unmarks it.
    /// </summary>
    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
    }
}
