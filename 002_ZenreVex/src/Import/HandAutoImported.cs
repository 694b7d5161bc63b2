using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published with each hand the automatic import has read and stored.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }
}
