/*
 * Integer rectangle value type with right and bottom edges derived from position and size, plus an
 * overlap test between two rectangles.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public struct IntRect
    {
        public int X { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Y { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Width { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Height { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Right and Bottom are exclusive edges, so a rectangle at X 0 with Width 10 covers 0 to 9.
        /// </summary>
        public int Right => X + Width;
        public int Bottom => Y + Height;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntRect ( int x, int y, int width, int height )
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// True when the two rectangles share an area; rectangles that only touch at an edge do
        /// not intersect.
        /// </summary>
        public bool IntersectsWith(IntRect other)
        {
            // All four strict comparisons must hold. For example, (0,0,10,10) and (10,0,5,5) fail
            // at 10 < 10, so they do not intersect.
            return X < other.Right && other.X < Right && Y < other.Bottom && other.Y < Bottom;
        }
    }
}
