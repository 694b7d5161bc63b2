using System;
using System.Globalization;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A color string to its brush; null or an empty string gives no brush.
    /// </summary>
    public class StringOrNullToBrushConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = value as string;
            return string.IsNullOrEmpty(color) ? null : BrushCache.Default.GetBrush(color);
        }
    }
}
