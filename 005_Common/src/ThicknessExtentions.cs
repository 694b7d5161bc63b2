/*
 * Arithmetic helpers for WPF Thickness values: per-side shift, division and scaling, plus checks
 * for non-negative or all-zero sides. Every operation returns a new Thickness and leaves the
 * receiver as it was.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class ThicknessExtentions
    {
        /// <summary>
        /// Only the left delta is required, so thick.Shift(5) moves the left edge alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Shift(this Thickness thick,
                                      double deltaLeft, 
                                      double deltaTop = 0, 
                                      double deltaRight = 0, 
                                      double deltaBottom = 0)
        {
            return new Thickness(thick.Left   + deltaLeft, 
                                 thick.Top    + deltaTop, 
                                 thick.Right  + deltaRight, 
                                 thick.Bottom + deltaBottom);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Shift(this Thickness thick, Thickness deltaThick)
        {
            return new Thickness(thick.Left   + deltaThick.Left,
                                 thick.Top    + deltaThick.Top,
                                 thick.Right  + deltaThick.Right,
                                 thick.Bottom + deltaThick.Bottom);
        }

        /// <summary>
        /// Denominators default to 1, so only the left side changes unless others are given. A zero
        /// denominator yields infinity under double division rather than throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Divide(this Thickness thick, 
                                       double leftDenominator,
                                       double topDenominator = 1,
                                       double rightDenominator = 1,
                                       double bottomDenominator = 1)
        {
            return new Thickness(thick.Left   / leftDenominator,
                                 thick.Top    / topDenominator,
                                 thick.Right  / rightDenominator,
                                 thick.Bottom / bottomDenominator);
        }

        /// <summary>
        /// Zero counts as positive here, so a new Thickness() passes; the check is really "no side
        /// below zero".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPositive(this Thickness thick)
        {
            return thick.Left >= 0 && thick.Top >= 0 && thick.Right >= 0 && thick.Bottom >= 0;
        }

        /// <summary>
        /// Each side is scaled by its own factor, for example (2, 4, 2, 4) times (1, 0.5, 1, 0.5)
        /// gives (2, 2, 2, 2).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Multiply(this Thickness thick,
                                         double left, 
                                         double top,
                                         double right, 
                                         double bottom)
        {
            return new Thickness(thick.Left   * left, 
                                 thick.Top    * top, 
                                 thick.Right  * right, 
                                 thick.Bottom * bottom);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Multiply(this Thickness thick, double value)
        {
            return new Thickness(thick.Left   * value,
                                 thick.Top    * value,
                                 thick.Right  * value,
                                 thick.Bottom * value);
        }

        /// <summary>
        /// True when every side is exactly 0, as a new Thickness().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDefault(this Thickness thick)
        {
            return thick.Left == 0 && thick.Top == 0 && thick.Right == 0 && thick.Bottom == 0;
        }
    }
}
