using System.Runtime.CompilerServices;

namespace Common
{
    public static class IntergerExtensions
    {
        /// <summary>
        /// Uses the current culture's group separator, so output is 1,234,567 only where that
        /// separator is a comma; negative values keep their sign.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringWithComma(this int value)
        {
            return value.ToString("#,0");
        }

        /// <summary>
        /// Whether the value lies between min and max, both included.
        /// </summary>
        public static bool IsInRange(this int value, int min, int max)
        {
            return value >= min && value <= max;
        }
    }
}
