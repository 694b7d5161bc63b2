/*
 * Turns a session length into a minimum column width by formatting it with
 * TimeSpanToLengthInHoursConverter and measuring that text.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class SessionLengthMinColumnWidthConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan timeSpan = (TimeSpan) value;
            string strTimeSpan = (string) new TimeSpanToLengthInHoursConverter().Convert(timeSpan, null, null, null);

            // Measured in Roboto at size 14 with the invariant culture, so a longer duration text
            // yields a wider column.
            FormattedText formattedText =
                new FormattedText(strTimeSpan, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    FontProvider.Roboto, 14.0, Brushes.Black);

            return formattedText.Width + 4; //4 - дополнительное расстояние для правильного отображения текста
        }
    }
}
