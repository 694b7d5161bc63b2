using System.ComponentModel;

namespace ZenreVex.Common
{
    /// <summary>
    /// A comparer of grid rows that a column sort sets the direction of.
    /// </summary>
    public interface ICustomSorter : System.Collections.IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
