/*
 * Formats the span between two DateTime values from a multi-binding as a session length text;
 * converting back throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class DateRangeToSessionLengthConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime first = (DateTime) values[0];
            TimeSpan timeSpan = (DateTime) values[1] - first;

            // Spans under an hour show minutes only: 45 minutes gives "45m", while 2 hours 5
            // minutes gives "2h 5m". Seconds are dropped.
            if ((int) timeSpan.TotalHours <= 0)
            {
                return string.Format("{0}m", timeSpan.Minutes);
            }

            return string.Format("{0}h {1}m", (int) timeSpan.TotalHours, timeSpan.Minutes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
