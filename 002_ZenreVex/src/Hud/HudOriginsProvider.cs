using System;
using System.Windows;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Default place of a seat's HUD on a table, as fractions of the table's width and height.
    /// Seats go clockwise round an oval from the top left; seat 1 of a heads-up table sits at the
    /// top, seat 2 at the bottom.
    /// </summary>
    public static class HudOriginsProvider
    {
        private const double CenterX = 0.5, CenterY = 0.5, RadiusX = 0.42, RadiusY = 0.38;

        public static Point GetOrigin(int seatNmb, int tableSize)
        {
            if (tableSize < 2)
                tableSize = 2;
            int seatIndex = ((seatNmb - 1) % tableSize + tableSize) % tableSize;

            // Seat 1 a little left of the top centre, each next seat one step clockwise.
            double angle = -Math.PI / 2 - Math.PI / tableSize + 2 * Math.PI * seatIndex / tableSize;
            if (tableSize == 2)
                angle = -Math.PI / 2 + Math.PI * seatIndex;

            double x = CenterX + RadiusX * Math.Cos(angle);
            double y = CenterY + RadiusY * Math.Sin(angle);
            return new Point(Math.Max(0, Math.Min(1, x)), Math.Max(0, Math.Min(1, y)));
        }
    }
}
