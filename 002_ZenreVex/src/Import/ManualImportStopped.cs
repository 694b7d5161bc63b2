using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published (with a null payload) when a manual import or stats build has ended.
    /// </summary>
    public class ManualImportStopped : CompositePresentationEvent<object>
    {
    }
}
