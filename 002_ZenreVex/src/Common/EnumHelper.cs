using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The single-bit values of a flags enum that the value contains, e.g. A | C gives A and C.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this T value) where T : struct, Enum
        {
            ulong bits = Convert.ToUInt64(value);
            return GetValues<T>().Where(x =>
            {
                ulong flag = Convert.ToUInt64(x);
                return flag != 0 && (flag & (flag - 1)) == 0 && (bits & flag) == flag;
            });
        }
    }
}
