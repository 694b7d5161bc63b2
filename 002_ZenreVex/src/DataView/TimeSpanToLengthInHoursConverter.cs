using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows a session length in hours and minutes ("2h 30m"), or minutes alone under an hour
    /// ("45m"), as DateRangeToSessionLengthConverter does for a start and an end.
    /// </summary>
    public class TimeSpanToLengthInHoursConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var timeSpan = (TimeSpan)value;

            if ((int)timeSpan.TotalHours <= 0)
                return string.Format("{0}m", timeSpan.Minutes);

            return string.Format("{0}h {1}m", (int)timeSpan.TotalHours, timeSpan.Minutes);
        }
    }
}
