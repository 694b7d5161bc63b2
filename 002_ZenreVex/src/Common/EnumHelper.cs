using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// Every distinct value of the enum; a value with two names comes once.
        /// </summary>
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }

        /// <summary>
        /// The single-bit values of the enum that are set in the given value, e.g. CO | BTN gives
        /// CO and BTN. Zero gives nothing.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this T value) where T : struct, Enum
        {
            ulong bits = Convert.ToUInt64(value);
            return GetValues<T>().Where(flag =>
            {
                ulong flagBits = Convert.ToUInt64(flag);
                return flagBits != 0 && (flagBits & (flagBits - 1)) == 0 && (bits & flagBits) == flagBits;
            });
        }
    }
}
