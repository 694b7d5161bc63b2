/*
 * Picks the display color for a stat value from a list of color ranges; an absent value, or one
 * outside every range, yields null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ColorRangesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(List<ColorRange> colorRanges, double? statValue)
        {
            if (!statValue.HasValue)
                return null;

            // The list is scanned in order and the first range containing the value wins, so when
            // ranges overlap the earlier entry decides the color.
            return colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value))?.Color;
        }
    }
}
