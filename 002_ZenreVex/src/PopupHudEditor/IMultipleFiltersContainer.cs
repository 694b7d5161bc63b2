using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element that holds several filter-bound items (a table, a page, a popup) and
    /// gives the ids of all their filters.
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
