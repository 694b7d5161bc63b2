/*
 * Turns a tournament count into display text with the singular or plural tournament label.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.DataView
{
    public class TournamentsCountToStringConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int. A count of exactly 1 takes the singular label, while
            // 0 and larger counts take the plural.
            if ((int) value == 1)
                return "1 " + ZenreVex.Properties.Poker.Tournament;
            return ((int) value).ToStringWithComma() + " " + ZenreVex.Properties.Poker.Tournaments;
        }
    }
}
