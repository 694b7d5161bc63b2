/*
 * Provides XAML converters: a hand to a HandView, a double to a dollar string, and a hand count to
 * singular or plural text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using Common;
using ZenreVex.ParseAndProcess;
using Microsoft.Win32;

namespace ZenreVex.DataView
{
	public class HandToHandViewConverter : MarkupConverter
	{
		public bool DisplayDatePlayed { get; set; }
		public string Heroname { get; set; }

		public override object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// A direct cast, so a non-Hand value throws, while null passes through and returns
			// null.
			var hand = (Hand) value;
			if (hand != null)
			{
				// A Heroname set on the converter overrides the hand's own hero name.
				return new HandView(hand, Heroname ?? hand.Heroname, null, null, true, DisplayDatePlayed);
			}

			return null;
		}
	}

	public class DoubleToDollarConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// The value is rounded to two decimals before the dollar abbreviation is applied.
			return ((double) value).Rounded(2)
				.GetTitle(AmountUnits.USD.ToAbbreviation());
		}
	}

	public class HandsCountToStringConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			var handsCount = (int) value;

			// Only a count of exactly 1 uses the singular label. Any other count, including 0, is
			// comma-formatted with the plural label.
			return handsCount == 1 ? $"1 {Properties.Common.Hand}" : $"{handsCount.ToStringWithComma()} {Properties.Common.Hands}";
		}
	}

}
