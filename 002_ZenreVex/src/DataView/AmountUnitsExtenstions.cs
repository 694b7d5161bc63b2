using System;
using System.Globalization;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class AmountUnitsExtenstions
    {
        /// <summary>
        /// Returns null for any unit other than the three listed currencies.
        /// </summary>
        public static string ToAbbreviation(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.USD: return "$";
                case AmountUnits.EUR: return "€";
                case AmountUnits.GBP: return "£";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The amount with the currency sign before it and the minus before the sign, e.g.
        /// -12.5 and "$" give "-$12.5".
        /// </summary>
        public static string GetTitle(this double amount, string currencyAbbreviation)
        {
            string number = Math.Abs(amount).ToString(CultureInfo.InvariantCulture);
            return amount < 0 ? "-" + currencyAbbreviation + number : currencyAbbreviation + number;
        }
    }
}
