/*
 * Orders stack-size rows by the lower bound of their Range titles, for the stack-size reports.
 * Descending order is made by swapping the operands rather than negating the result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class StacksizeReportSorter : Common.ICustomSorter, IComparer
    {
        #region Fields

        private ListSortDirection m_sortDirection;

        #endregion //Fields
        #region ICustomSorter members

        public ListSortDirection SortDirection
        {
            get { return m_sortDirection; }
            set { m_sortDirection = value; }
        }

        #endregion //ICustomSorter members
        #region IComparer members

        public int Compare(object x, object y)
        {
            Range xRange;
            // Any direction other than Ascending swaps the operands. For example, descending with
            // x.Left 10 and y.Left 20 compares 20 with 10, giving a positive result, so x sorts
            // after y.
            if (SortDirection != ListSortDirection.Ascending)
                xRange = y.Cast<WinningsReportRow>().Title.Cast<Range>();
            else
                xRange = x.Cast<WinningsReportRow>().Title.Cast<Range>();

            Range yRange;
            if (SortDirection != ListSortDirection.Ascending)
                yRange = x.Cast<WinningsReportRow>().Title.Cast<Range>();
            else
                yRange = y.Cast<WinningsReportRow>().Title.Cast<Range>();

            // Only Left is compared, so ranges with the same lower bound compare equal whatever
            // their upper bounds.
            return xRange.Left.CompareTo(yRange.Left);
        }

        #endregion //IComparer members
    }
}
