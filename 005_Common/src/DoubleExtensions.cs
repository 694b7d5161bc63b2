using System;

namespace Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Default tolerance of the comparisons below, far under any amount or size the program
        /// shows, but above the noise of summing decimal fractions (0.1 + 0.2).
        /// </summary>
        public const double DefaultTolerance = 1e-9;

        public static bool IsAlmostEqual(this double value, double other, double tolerance = DefaultTolerance)
        {
            // Equal infinities differ by NaN, so they are caught first.
            return value == other || Math.Abs(value - other) <= tolerance;
        }

        /// <summary>
        /// Two nulls are equal; a null and a value are not.
        /// </summary>
        public static bool IsAlmostEqual(this double? value, double? other, double tolerance = DefaultTolerance)
        {
            if (!value.HasValue || !other.HasValue)
                return value.HasValue == other.HasValue;

            return value.Value.IsAlmostEqual(other.Value, tolerance);
        }

        public static bool IsAlmostZero(this double value, double tolerance = DefaultTolerance)
        {
            return Math.Abs(value) <= tolerance;
        }

        /// <summary>
        /// The value rounded to the given number of decimals (midpoints to even, as Math.Round).
        /// </summary>
        public static double Rounded(this double value, int decimals = 0)
        {
            return Math.Round(value, decimals);
        }

        public static double Abs(this double value)
        {
            return Math.Abs(value);
        }

        /// <summary>
        /// Whether [left, right] and [otherLeft, otherRight] share a point; ranges that only touch
        /// or are apart by no more than the tolerance count as intersecting.
        /// </summary>
        public static bool IsRangesIntersect(this double left, double right, double otherLeft, double otherRight, double tolerance = 0)
        {
            return left <= otherRight + tolerance && otherLeft <= right + tolerance;
        }
    }
}
