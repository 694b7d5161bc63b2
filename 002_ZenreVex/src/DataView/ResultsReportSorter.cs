/*
 * Orders results-report rows, whose titles are ReportGameType values, by a fixed key sequence:
 * big-blind amount, table size, then the no-limit, pot-limit, limit, zoom and cap flags. It is
 * handed to the Results cash report as its custom sorter.
 */
using Common;
using ZenreVex.Common;
using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class ResultsReportSorter : Common.ICustomSorter, IComparer
    {
        #region Fields

        private ListSortDirection m_sortDirection;

        #endregion //Fields
        #region IComparer members

        /// <summary>
        /// The first key that differs decides. For example, when ascending with x.BBAmount 2 and
        /// y.BBAmount 1, the result is 1 and x sorts after y. For each flag, true sorts after false
        /// when ascending.
        /// </summary>
        public int Compare(object x, object y)
        {
            var xRow = x.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
            var yRow = y.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();

            // The result is 1 when ascending and -1 when descending; any other SortDirection value
            // leaves 0, so every pair compares equal.
            int retval = 0;
            switch (SortDirection)
            {
                case ListSortDirection.Ascending:
                    retval = 1;
                    break;

                case ListSortDirection.Descending:
                    retval = -1;
                    break;
            }

            if (xRow.BBAmount != yRow.BBAmount)
                return xRow.BBAmount > yRow.BBAmount ? retval : -retval;

            if (xRow.TableSize != yRow.TableSize)
                return xRow.TableSize > yRow.TableSize ? retval : -retval;

            if (xRow.IsNoLimit != yRow.IsNoLimit)
                return xRow.IsNoLimit ? retval : -retval;

            if (xRow.IsPotLimit != yRow.IsPotLimit)
                return xRow.IsPotLimit ? retval : -retval;

            if (xRow.IsLimit != yRow.IsLimit)
                return xRow.IsLimit ? retval : -retval;

            if (xRow.IsZoom != yRow.IsZoom)
                return xRow.IsZoom ? retval : -retval;

            if (xRow.IsCap != yRow.IsCap)
                return xRow.IsCap ? retval : -retval;

            // Rows that match on every key are equal, so their relative order is left to the sort.
            return 0;
        }

        #endregion //IComparer members
        #region ICustomSorter members

        public ListSortDirection SortDirection
        {
            get { return m_sortDirection; }
            set { m_sortDirection = value; }
        }

        #endregion //ICustomSorter members
    }
}
