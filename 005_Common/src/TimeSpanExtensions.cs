/*
 * Scales a TimeSpan by a factor and measures one TimeSpan as a ratio of another.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class TimeSpanExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TimeSpan Multiply(this TimeSpan timeSpan, double multiplier)
        {
            // The cast truncates toward zero, dropping partial ticks.
            return TimeSpan.FromTicks((long) (timeSpan.Ticks * multiplier));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Divide(this TimeSpan timeSpan, TimeSpan timeSpan1)
        {
            // A zero divisor gives infinity or NaN rather than an exception.
            return (double) timeSpan.Ticks / timeSpan1.Ticks;
        }
    }
}
