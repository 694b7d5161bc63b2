using System.Collections;
using System.ComponentModel;

namespace ZenreVex.Common
{
    /// <summary>
    /// A comparer for a list view column that knows which way it sorts.
    /// </summary>
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
