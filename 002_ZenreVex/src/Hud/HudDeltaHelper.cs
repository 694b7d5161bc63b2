/*
 * Places the HUD for one seat: the default origin for the seat and table size is scaled to the
 * table window, shifted by the gap, then shifted by the user's saved delta, which is a fraction of
 * the table size. If the result falls outside the HUD area, which is the table plus the gap on
 * every side, the saved deltas matching these parameters are deleted and saved, and the default
 * position is returned. The remaining helpers compute that area and the shift that brings a point
 * back inside it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.Hud
{
    public class HudDeltaHelper
    {
        /// <param name="tableWindowAreSize">table window</param>
        /// <param name="hudAreaGap">gap around tableWindowAreaSize used to be able see HUD's on the right/left edge of the table</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, Size hudAreaGap)
        {
            // The delta is in table-size fractions; with X = 0.1 on an 800-wide table the HUD
            // moves 80 to the right.
            Point ret = ConfigHudDeltas.I.GetDelta(pars);
            Point ret2 = HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize).Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                            .Shift(hudAreaGap.Width, hudAreaGap.Height)
                            .Shift(ret.X * tableWindowAreSize.Width, ret.Y * tableWindowAreSize.Height);

            if(IsInVisibleArea(ret2, tableWindowAreSize, hudAreaGap))
                return ret2;
            else
            {
                // This writes to the saved config, so later calls with matching parameters find no
                // user delta and use the default origin.
                ConfigHudDeltas.I.HudUserDeltas.RemoveAll(x => x.Hits(pars));
                ConfigHudDeltas.I.Save();

                // to execute default origin again
                return HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize).Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                    .Shift(hudAreaGap.Width, hudAreaGap.Height);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, Size hudAreaGap)
        {
            Size hudAreaSize = GetHudAreaSize(tableWindowAreaSize, hudAreaGap);
            // Bounds are inclusive and measured from the area's top-left corner; for an 800x600
            // table with a 50x40 gap the area is 900x680, so (905, 10) is outside.
            if (0 <= point.X && point.X <= hudAreaSize.Width)
                if (0 <= point.Y)
                    return point.Y <= hudAreaSize.Height;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetHudAreaSize(Size tableWindowAreaSize, Size hudAreaGap)
        {
            // The gap is added on both sides, hence twice per dimension.
            return new Size(tableWindowAreaSize.Width + 2 * hudAreaGap.Width, tableWindowAreaSize.Height + 2 * hudAreaGap.Height);
        }

        /// <param name="position">local hud position inside of hudArea</param>
        /// <param name="hudAreaSize">size of entire area where HUD can possiblly stand</param>
        /// <returns>delta to hit hudAreaSize</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
        {
            // Each coordinate is clamped into [0, size]; for (-20, 700) in a 900x680 area the
            // clamped point is (0, 680) and the returned shift is (20, -20).
            Point newPos = new Point(Math.Max(0, Math.Min(position.X, hudAreaSize.Width)), Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));
            return new Point(newPos.X - position.X, newPos.Y - position.Y);
        }
    }
}
