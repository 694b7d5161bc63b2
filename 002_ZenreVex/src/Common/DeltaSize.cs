/*
 * Holds four double deltas for position and size as a mutable class. GetMultiplied returns a
 * scaled copy, and IsBiggerThan tells whether any one component is large enough to count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common
{
    public partial class DeltaSize
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public DeltaSize(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeltaSize GetMultiplied ( double multiplier )
        {
            // Builds a new instance and leaves this one unchanged, e.g. (1, -2, 3, 4) times 0.5
            // gives (0.5, -1, 1.5, 2).
            return new DeltaSize(X * multiplier, Y * multiplier, Width * multiplier, Height * multiplier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString ()
        {
            return $"{X},{Y}; {Width},{Height}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsBiggerThan ( double delta )
        {
            // One component whose magnitude reaches delta is enough, e.g. delta 1 with (0, -1,
            // 0.2, 0) is true through Y, while all zeros are false for any positive delta.
            if (Math.Abs(X) >= delta)
            {
                return true;
            }
            if (Math.Abs(Y) >= delta)
            {
                return true;
            }
            if (Math.Abs(Width) >= delta)
            {
                return true;
            }
            if (Math.Abs(Height) >= delta)
            {
                return true;
            }

            return false;
        }
    }
}
