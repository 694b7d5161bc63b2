/*
 * Orders report rows by the integer held in each row's Title, ascending or descending according to
 * SortDirection, so fish-count groups come out in numeric order.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class FishCountReportSorter : ICustomSorter, IComparer
    {
        private ListSortDirection _sortDirection;

        public int Compare(object x, object y)
        {
            // Both rows must be WinningsReportRow instances whose Title holds an int. Descending
            // order just swaps the operands of CompareTo.
            var intX = x.Cast<WinningsReportRow>().Title.Cast<int>();
            var intY = y.Cast<WinningsReportRow>().Title.Cast<int>();

            return SortDirection == ListSortDirection.Ascending ? intX.CompareTo(intY) : intY.CompareTo(intX);
        }

        public ListSortDirection SortDirection
        {
            get => _sortDirection;
            set => _sortDirection = value;
        }
    }
}
