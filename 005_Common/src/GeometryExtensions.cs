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

        /// <summary>
        /// The point with X and Y multiplied by the factors, e.g. a relative position (0.5, 0.25)
        /// scaled by a 800x600 area gives (400, 150).
        /// </summary>
        public static Point Scale(this Point point, double scaleX, double scaleY)
        {
            return new Point(point.X * scaleX, point.Y * scaleY);
        }

        public static Point Center(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// The same rectangle moved by dx and dy.
        /// </summary>
        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        /// <summary>
        /// The common part of the two rectangles; Rect.Empty when they do not meet.
        /// </summary>
        /// <summary>
        /// The rectangle with the margin taken off each side (never below zero size).
        /// </summary>
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            return new Rect(rect.X + margin, rect.Y + margin, Math.Max(0, rect.Width - 2 * margin), Math.Max(0, rect.Height - 2 * margin));
        }

        /// <summary>
        /// The rectangle with its top edge moved up by dy (down for a negative dy), the bottom
        /// kept.
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double dy)
        {
            return new Rect(rect.X, rect.Y - dy, rect.Width, Math.Max(0, rect.Height + dy));
        }

        public static Rect GetIntersectionWith(this Rect rect, Rect other)
        {
            return Rect.Intersect(rect, other);
        }

        /// <summary>
        /// Whether the two rectangles share some area; rectangles that only touch along an edge
        /// (neighbouring grid cells) do not.
        /// </summary>
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            return rect.Left < other.Right && other.Left < rect.Right &&
                   rect.Top < other.Bottom && other.Top < rect.Bottom;
        }

        /// <summary>
        /// The rectangle with its position and size rounded to the decimals.
        /// </summary>
        public static Rect Rounded(this Rect rect, int decimals = 0)
        {
            return new Rect(rect.X.Rounded(decimals), rect.Y.Rounded(decimals), rect.Width.Rounded(decimals), rect.Height.Rounded(decimals));
        }
    }
}
