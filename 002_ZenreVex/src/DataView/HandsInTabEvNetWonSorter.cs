/*
 * Orders HandInTabsData rows by EvNetWon, in the direction set by SortDirection.
 */
using System.ComponentModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsInTabEvNetWonSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var handInTabsDataX = (HandInTabsData) x;
            var handInTabsDataY = (HandInTabsData) y;
            double xWin;
            double yWin;
            // Descending compares x to y, and any other direction swaps them. Example: x at 3.5
            // and y at -2 give 1 when Descending and -1 otherwise.
            if (SortDirection == ListSortDirection.Descending)
            {
                xWin = handInTabsDataX.EvNetWon;
                yWin = handInTabsDataY.EvNetWon;
            }
            else
            {
                xWin = handInTabsDataY.EvNetWon;
                yWin = handInTabsDataX.EvNetWon;
            }

            return xWin.CompareTo(yWin);
        }

        public ListSortDirection SortDirection { get; set; }
    }
}
