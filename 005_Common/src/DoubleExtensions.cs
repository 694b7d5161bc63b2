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
    }
}
