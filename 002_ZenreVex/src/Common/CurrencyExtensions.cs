using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public static class CurrencyExtensions
	{
		
		/// <summary>
		/// The ratios are dollars per unit, so dividing goes from dollars to the currency: with
		/// EuroToUsdRatio 1.1, 11 dollars become 10 euros. None passes the amount through, while
		/// Chips and Points have no case and throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DollarTo(this int amount, Currencies currency)
		{
			switch(currency)
			{
				case Currencies.Dollar:
					return amount;

				case Currencies.Euro:
					return amount / ConfigCurrencies.I.EuroToUsdRatio;

				case Currencies.Pound:
					return amount / ConfigCurrencies.I.PountToUsdRatio;
					
				case Currencies.PlayMoney:
					return 0;

				case Currencies.None:
					return amount;

			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Same mapping as the int overload, taking a double so chained conversions keep their
		/// fractions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DollarTo(this double amount, Currencies currency)
		{
			switch(currency)
			{
				case Currencies.Dollar:
					return amount;

				case Currencies.Euro:
					return amount / ConfigCurrencies.I.EuroToUsdRatio;

				case Currencies.Pound:
					return amount / ConfigCurrencies.I.PountToUsdRatio;

				case Currencies.None:
					return amount;

				case Currencies.PlayMoney:
					return 0;
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Only the three real-money units map; any other AmountUnits value throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Currencies ToCurrency(this AmountUnits units)
		{
			switch(units)
			{
				case AmountUnits.USD:
				return Currencies.Dollar;

				case AmountUnits.EUR:
				return Currencies.Euro;

				case AmountUnits.GBP:
				return Currencies.Pound;
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// PlayMoney maps to Chip; None, Chips and Points throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static AmountUnits ToAmountUnits(this Currencies currency)
		{
			switch(currency)
			{
				case Currencies.Dollar:
					return AmountUnits.USD;

				case Currencies.Euro:
				return AmountUnits.EUR;

				case Currencies.Pound:
				return AmountUnits.GBP;

				case Currencies.PlayMoney:
					return AmountUnits.Chip;
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Inverse of DollarTo, multiplying by the ratio, so 10 euros at 1.1 give 11 dollars.
		/// PlayMoney, Chips and Points all become 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ToDollar(this double value, Currencies currency)
		{
			switch(currency)
			{
				case Currencies.Dollar:
				case Currencies.None:
					return value;

				case Currencies.PlayMoney:
				case Currencies.Chips:
					return 0;

				case Currencies.Euro:
					return value * ConfigCurrencies.I.EuroToUsdRatio;

				case Currencies.Pound:
					return value * ConfigCurrencies.I.PountToUsdRatio;

				case Currencies.Points:
					return 0;
			}

			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float ToDollar(this float value, Currencies currency)
		{
			return (float)((double)value).ToDollar(currency);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double InMainCurrency(this int value, Currencies from)
		{
			return ((double)value).ConvertCurrencies(from, ConfigCurrencies.I.MainCurrency);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
		{
			return ((double)value).ConvertCurrencies(from, to);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
		{
			return (float)((double)value).ConvertCurrencies(from, to);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
		{
			// Equal currencies return the value untouched. PlayMoney to PlayMoney therefore keeps
			// its amount instead of becoming 0, and Chips or Points, which DollarTo rejects, can
			// still convert to themselves.
			if(from == to)
			{
				return value;
			}
			return value.ToDollar(from).DollarTo(to);
		}

		/// <summary>
		/// Accepts only the three symbols that ToAbbreviation gives for real money; anything else,
		/// null included, throws InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Currencies ReadCurrency(this string str)
		{
			if(str == "$")
			{
				return Currencies.Dollar;
			}
			if(str == "€")
			{
				return Currencies.Euro;
			}
			if(str == "£")
			{
				return Currencies.Pound;
			}
			throw new InvalidOperationException();
		}
		
		/// <summary>
		/// None and Chips yield null, so callers must handle a missing symbol.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToAbbreviation(this Currencies currency)
		{
			if(currency == Currencies.Dollar)
			{
				return "$";
			}
			if(currency == Currencies.Euro)
			{
				return "€";
			}
			if(currency == Currencies.Pound)
			{
				return "£";
			}
			if(currency == Currencies.Points)
			{
				return "Points";
			}
			if(currency == Currencies.PlayMoney)
			{
				return "Play Money";
			}
			if(currency == Currencies.None)
			{
				return null;
			}
			if(currency == Currencies.Chips)
			{
				return null;
			}

			throw new NotImplementedException();
		}
	}
}
