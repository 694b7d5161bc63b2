using System;
using System.Windows;

namespace Common
{
    public static class GeometryExtensions
    {
        public static Point Shift(this Point point, double dx, double dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        /// <summary>
        /// The point of the rectangle nearest to the given one: the point itself when it is inside.
        /// </summary>
        public static Point GetNearestPointTo(this Rect rect, Point point)
        {
            return new Point(Math.Min(Math.Max(point.X, rect.Left), rect.Right),
                Math.Min(Math.Max(point.Y, rect.Top), rect.Bottom));
        }
    }
}
