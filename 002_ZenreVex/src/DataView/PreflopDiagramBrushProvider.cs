/*
 * Pre-renders, at type initialisation, one BitmapCacheBrush per allowed size, wrapping a
 * background view. A second brush wrapping the abbreviation view is built only for sizes with
 * ShowCellAbbreviations. Both dictionaries are keyed by size Id, so a chart can paint a cached
 * image instead of building 169 elements each time. The loop reads
 * PreflopDiagramAllowedSizes.Sizes, so that table has to be complete before this type is first
 * touched.
 */
using Common;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ZenreVex.DataView
{
    public class PreflopDiagramBrushProvider
    {
        #region Static Fields and Constants

        public static Dictionary<int, BitmapCacheBrush> Backgrounds;
        public static Dictionary<int, BitmapCacheBrush> Foregrounds;

        #endregion

        #region Constructors

        static PreflopDiagramBrushProvider()
        {
            Backgrounds = new Dictionary<int, BitmapCacheBrush>();
            Foregrounds = new Dictionary<int, BitmapCacheBrush>();

            foreach (var item in PreflopDiagramAllowedSizes.Sizes)
            {
                // Dictionary.Add throws on a repeated key, so two sizes sharing an Id would make
                // type initialisation fail.
                Backgrounds.Add(item.Id,
                    new BitmapCacheBrush
                    {
                        Target = new PreflopDiagramBackgroundView(item) { Width = item.Edge, Height = item.Edge, CacheMode = new BitmapCache() { SnapsToDevicePixels = true } },
                        BitmapCache = new BitmapCache() { SnapsToDevicePixels = true }
                    });

                // In the current table only Ids 5, 6, 7 and 9 set this flag, so they are the only
                // ones with a foreground brush.
                if (item.ShowCellAbbreviations)
                {
                    Foregrounds.Add(item.Id,
                        new BitmapCacheBrush
                        {
                            Target = new PreflopDiagramForegroundView(item) { CacheMode = new BitmapCache() { SnapsToDevicePixels = false } },
                            BitmapCache = new BitmapCache() { SnapsToDevicePixels = false }
                        });
                }
            }
        }

        #endregion

        #region Properties Indexers

        public static BitmapCacheBrush GetBackgroundBrush(int sizeId)
        {
            // The indexer throws KeyNotFoundException for an Id that is not in the table.
            return Backgrounds[sizeId];
        }

        public static BitmapCacheBrush GetForegroundBrush(int sizeId)
        {
            // Returns null for sizes without abbreviations, such as Id 3 or 4.
            if (Foregrounds.ContainsKey(sizeId))
                return Foregrounds[sizeId];

            return null;
        }
        #endregion
    }
}
