using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The text of a report row's title (values[0]) through the report's IReportRowTitleConverter
    /// (values[1]) when it has one that takes the title, else the title's own text.
    /// </summary>
    public class ReportRowTitleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values[1] is IReportRowTitleConverter converter && converter.CanConvert(values[0])
                ? converter.Convert(values[0])
                : values[0]?.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
