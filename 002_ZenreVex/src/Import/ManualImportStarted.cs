using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published (with a null payload) when the user starts an import or a stats build.
    /// </summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }
}
