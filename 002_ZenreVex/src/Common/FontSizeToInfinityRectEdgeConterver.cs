/*
 * Turns a font size into a value two units larger. The input must be a boxed double, since it is
 * cast directly.
 */
using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
	public class FontSizeToInfinityRectEdgeConterver : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (double)value + 2;
		}
	}
}
