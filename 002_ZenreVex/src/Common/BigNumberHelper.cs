using System;
using System.Globalization;

namespace ZenreVex.Common
{
    public static class BigNumberHelper
    {
        /// <summary>
        /// Short form of a number for narrow places: below 1000 as it is, then thousands with
        /// "k" and millions with "M", one decimal while it is below ten of the unit (1500 gives
        /// "1.5k", 25000 gives "25k", 2000000 gives "2M").
        /// </summary>
        public static string GetFormatted(int number)
        {
            int abs = Math.Abs(number);
            if (abs < 1000)
                return number.ToString(CultureInfo.InvariantCulture);

            double value;
            string suffix;
            if (abs < 1000000)
            {
                value = number / 1000d;
                suffix = "k";
            }
            else
            {
                value = number / 1000000d;
                suffix = "M";
            }

            value = Math.Abs(value) < 10 ? Math.Floor(value * 10) / 10 : Math.Floor(value);
            return value.ToString(CultureInfo.InvariantCulture) + suffix;
        }
    }
}
