/*
 * Orders HandInTabsData rows by the date their hand was played, in the direction set by
 * SortDirection.
 */
using System;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsInTabDatePlayerSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var handInTabsDataX = (HandInTabsData) x;
            var handInTabsDataY = (HandInTabsData) y;
            DateTime xDate;
            DateTime yDate;
            // Descending compares x to y, and any other direction swaps the operands, which
            // inverts the result. Example: x played earlier than y gives -1 when Descending and 1
            // otherwise.
            if (SortDirection == System.ComponentModel.ListSortDirection.Descending)
            {
                xDate = handInTabsDataX.Hand.DatePlayed;
                yDate = handInTabsDataY.Hand.DatePlayed;
            }
            else
            {
                xDate = handInTabsDataY.Hand.DatePlayed;
                yDate = handInTabsDataX.Hand.DatePlayed;
            }

            return xDate.CompareTo(yDate);
        }

        public System.ComponentModel.ListSortDirection SortDirection { get; set; }
    }
}
