/*
 * Turns a bound double into a Thickness with that value as the left side and zero on the other
 * three sides.
 */
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class DoubleToThicknessLeftConverter : MarkupConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Thickness((double)value, 0, 0, 0);
        }
    }
}
