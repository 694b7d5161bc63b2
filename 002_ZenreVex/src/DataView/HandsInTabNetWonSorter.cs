/*
 * Orders HandInTabsData rows by NetWon, in the direction set by SortDirection.
 */
using System.ComponentModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsInTabNetWonSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var handInTabsDataX = (HandInTabsData) x;
            var handInTabsDataY = (HandInTabsData) y;
            double xWin;
            double yWin;
            // Descending compares x to y, and any other direction swaps them. Example: x at -10
            // and y at 4 give -1 when Descending and 1 otherwise.
            if (SortDirection == ListSortDirection.Descending)
            {
                xWin = handInTabsDataX.NetWon;
                yWin = handInTabsDataY.NetWon;
            }
            else
            {
                xWin = handInTabsDataY.NetWon;
                yWin = handInTabsDataX.NetWon;
            }

            return xWin.CompareTo(yWin);
        }

        public ListSortDirection SortDirection { get; set; }
    }
}
