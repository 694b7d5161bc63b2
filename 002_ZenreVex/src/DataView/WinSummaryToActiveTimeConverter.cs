/*
 * Formats a WinGraphPoint's TimePlayed as localized active-time text.
 */
using System;
using System.Globalization;

namespace ZenreVex.DataView
{
    public class WinSummaryToActiveTimeConverter : global::Common.MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var summary = (ZenreVex.DataModel.WinGraphPoint)value;

            // The hours shown are whole total hours: 1 day 2 h 5 min appears as 26 hours and 5
            // minutes.
            return $"{Properties.Common.Active} {(int) summary.TimePlayed.TotalHours}{Properties.Common.HoursAbbreviation} {summary.TimePlayed.Minutes}{Properties.Common.MinutesAbbreviation}";
        }
    }

}
