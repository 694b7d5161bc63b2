/*
 * Turns a stack-size Range row title into a label in big blinds, showing an open upper end as "+".
 */
using ZenreVex.Common;
using System;

namespace ZenreVex.DataView
{
    public class StacksizeReportRowTitleConverter : IReportRowTitleConverter
    {
        #region IReportRowTitleConverter members

        public string Convert(object rowTitle)
        {
            Range range = (Range)rowTitle;
            // The "-" is joined to Right inside the conditional. For example, 20 to 40 gives
            // "20-40 bb", and 100 to positive infinity gives "100+ bb".
            return String.Format("{0}{1} bb", range.Left, Double.IsPositiveInfinity(range.Right) ? "+" : "-" + range.Right);
        }

        public bool CanConvert(object rowTitle)
        {
            // Convert casts without checking, so it expects a title for which this returns true.
            return rowTitle is Range;
        }

        #endregion //IReportRowTitleConverter members
    }
}
