/*
 * Maps a bound value to a grid size: null gives Auto sizing, and any other value gives one star
 * share of the remaining space.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.DataView
{
    public class NullToGridLengthConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
        }
    }
}
