using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The net won line of a win graph's points for a Polyline that stretches it to its size: one
    /// point per graph point, higher for more won.
    /// </summary>
    public class WinGraphLineConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var line = new PointCollection();
            if (value is List<DataModel.WinGraphPoint> points)
                for (int i = 0; i < points.Count; i++)
                    line.Add(new Point(i, -points[i].AmountWon));
            return line;
        }
    }
}
