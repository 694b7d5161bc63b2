using System.Linq;

namespace ZenreVex.DataView
{
    public static class PreflopRangeHelper
    {
        /// <summary>
        /// Two preflop ranges (one flag per hole-cards cell) are equal when the same cells are
        /// selected; a null range and one with no cell selected both mean no range.
        /// </summary>
        public static bool AreRangesEqual(bool[] x, bool[] y)
        {
            bool xEmpty = x == null || !x.Any(c => c);
            bool yEmpty = y == null || !y.Any(c => c);
            if (xEmpty || yEmpty)
                return xEmpty && yEmpty;

            return x.Length == y.Length && x.SequenceEqual(y);
        }
    }
}
