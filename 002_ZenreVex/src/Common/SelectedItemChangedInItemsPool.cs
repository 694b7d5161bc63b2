using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published when the item shown from a pool of open items (for example the filter in a filter
    /// editor window) becomes the selected one; the payload is that item.
    /// </summary>
    public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T>
    {
    }
}
