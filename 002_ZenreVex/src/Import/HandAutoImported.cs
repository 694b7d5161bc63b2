using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// EventAggregator message. Raised for each hand the auto-import has read and processed.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {

    }
}
