/*
 * Translates the drag of a resize thumb into a DeltaSize, choosing the signs from the edge or
 * corner of the element that the thumb sits on. Only the eight edge and corner pairings of Left,
 * Center or Right with Top, Center or Bottom are handled, and any other pairing throws.
 */
#region Imports

using System;
using System.Runtime.CompilerServices;
using System.Windows;

#endregion

namespace ZenreVex.Common
{
    public class ResizingHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY,
            HorizontalAlignment thumbHorizontalAlignment,
            VerticalAlignment thumbVerticalAlightment)
        {
            for (;;)
            {
                // For a Left thumb the shift goes into the first argument and its negation into
                // the third; for a Right thumb the first is 0 and the third takes the shift
                // unchanged. Top and Bottom do the same for the second and fourth arguments. For
                // example, Left-Top with shift (5, -3) yields (5, -3, -5, 3).
                switch (thumbHorizontalAlignment)
                {
                    case HorizontalAlignment.Left when thumbVerticalAlightment == VerticalAlignment.Top:
                        return new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
                    case HorizontalAlignment.Center when thumbVerticalAlightment == VerticalAlignment.Top:
                        return new DeltaSize(0, shiftY, 0, -shiftY);
                    case HorizontalAlignment.Right when thumbVerticalAlightment == VerticalAlignment.Top:
                        return new DeltaSize(0, shiftY, shiftX, -shiftY);
                    case HorizontalAlignment.Right when thumbVerticalAlightment == VerticalAlignment.Center:
                        return new DeltaSize(0, 0, shiftX, 0);
                    case HorizontalAlignment.Right when thumbVerticalAlightment == VerticalAlignment.Bottom:
                        return new DeltaSize(0, 0, shiftX, shiftY);
                    case HorizontalAlignment.Center when thumbVerticalAlightment == VerticalAlignment.Bottom:
                        return new DeltaSize(0, 0, 0, shiftY);
                    case HorizontalAlignment.Left when thumbVerticalAlightment == VerticalAlignment.Bottom:
                        return new DeltaSize(shiftX, 0, -shiftX, shiftY);
                    case HorizontalAlignment.Left when thumbVerticalAlightment == VerticalAlignment.Center:
                        return new DeltaSize(shiftX, 0, -shiftX, 0);
                    // Center-Center and any Stretch alignment land here.
                    default:
                        throw new ArgumentException("GetShiftDeltaSize");
                }
            }
        }
    }
}
