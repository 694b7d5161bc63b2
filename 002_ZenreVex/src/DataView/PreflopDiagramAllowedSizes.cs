/*
 * Keeps a fixed catalogue of preflop chart sizes, each with an Id, an edge length in pixels and
 * display flags, built once in the static constructor and then put in edge order by SortBy.
 * Callers look a size up by Id, take the smallest or largest, step to the neighbouring size by
 * edge, or snap any edge to the closest entry. Ids do not follow edge order (Id 8 has edge 78 and
 * falls between Ids 2 and 3), so stepping through sizes has to go through the edge-based methods,
 * not Id arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramAllowedSizes
    {
        #region Static Fields

        /// <summary>
        /// Entries are in edge order after the static constructor; GetMinSize, GetNextSizeByEdge
        /// and GetPreviosSizeByEdge read positions in this list and depend on that order.
        /// </summary>
        public static List<PreflopDiagramSize> Sizes;

        #endregion

        #region Constructors

        static PreflopDiagramAllowedSizes()
        {
            Sizes = new List<PreflopDiagramSize>
            {
                new PreflopDiagramSize
                {
                    // Every edge in the table is a multiple of 13 (26 = 13 × 2, 104 = 13 × 8, 468
                    // = 13 × 36), so each cell of the 13 by 13 grid is a whole number of pixels
                    // wide.
                    Id = 1,
                    Edge = 26,
                    ShowCardMarkers = false,
                    ShowGridLines = true,
                    MarginBetwwenCells = false,
                },
                new PreflopDiagramSize
                {
                    Id = 2,
                    Edge = 52,
                    ShowCardMarkers = false,
                    ShowGridLines = true,
                    MarginBetwwenCells = false,
                },
                new PreflopDiagramSize
                {
                    Id = 8,
                    Edge = 78,
                    ShowCardMarkers = false,
                    ShowGridLines = true,
                    MarginBetwwenCells = false,
                    CornerRadius = 4
                },
                new PreflopDiagramSize
                {
                    Id = 3,
                    Edge = 104,
                    ShowCardMarkers = true,
                    ShowGridLines = true,
                },
                new PreflopDiagramSize
                {
                    Id = 4,
                    Edge = 156,
                    ShowCardMarkers = true,
                    ShowGridLines = false,
                },
                new PreflopDiagramSize
                {
                    Id = 5,
                    Edge = 208,
                    ShowCardMarkers = false,
                    ShowGridLines = false,
                    ShowCellAbbreviations = true,
                    CellAbbrFontSize = 9
                },
                new PreflopDiagramSize
                { 
                    Id = 6,
                    Edge = 312,
                    ShowCardMarkers = false,
                    ShowGridLines = false,
                    ShowCellAbbreviations = true,
                    CellAbbrFontSize = 14,
                    CornerRadius = 3
                },
                new PreflopDiagramSize
                { 
                    Id = 7,
                    Edge = 390,
                    ShowCardMarkers = false,
                    ShowGridLines = false,
                    ShowCellAbbreviations = true,
                    CellAbbrFontSize = 14,
                    AbbreviationFontWeight = FontWeights.SemiBold,
                    ShowHandsCounts = true,
                    CornerRadius = 4
                },
                new PreflopDiagramSize
                {
                    Id = 9,
                    Edge = 468,
                    ShowCardMarkers = false,
                    ShowGridLines = false,
                    ShowCellAbbreviations = true,
                    CellAbbrFontSize = 19,
                    AbbreviationFontWeight = FontWeights.SemiBold,
                    HandsCountFontSizeReduced = 12,
                    ShowHandsCounts = true,
                    CornerRadius = 5
                },
            };

            Sizes.SortBy(x => x.Edge);
        }

        #endregion
        
        #region Methods

        public static PreflopDiagramSize GetPreflopDiagramSize(int id)
        {
            // Returns null for an Id that is not in the table.
            return Sizes.FirstOrDefault(x => x.Id == id);
        }

        public static PreflopDiagramSize GetMaxSize()
        {
            // Scans for the largest Edge instead of reading the last element.
            return Sizes.WithMaxValue(x => x.Edge);
        }

        public static PreflopDiagramSize GetMinSize()
        {
            return Sizes[0];
        }

        public static PreflopDiagramSize GetNextSizeByEdge(double edge)
        {
            // FindIndex gives -1 when no edge matches, so an unknown edge becomes index 0 and
            // returns the smallest size. For example, edge 104 is at index 3, so the method
            // returns the 156 entry.
            int currentSizeIndex = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge)) + 1;
            // The largest size has no next size and gives null.
            if (currentSizeIndex >= Sizes.Count) return null;

            return Sizes[currentSizeIndex];
        }

        public static PreflopDiagramSize GetPreviosSizeByEdge(double edge)
        {
            // For an unknown edge the index becomes -2, and for the smallest edge it becomes -1.
            // Both give null.
            int currentSizeIndex = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge)) - 1;
            if (currentSizeIndex < 0) return null;

            return Sizes[currentSizeIndex];
        }

        public static PreflopDiagramSize GetNearestSize(double edge)
        {
            // Picks the entry with the smallest distance to the edge. For example, 120 is 16 from
            // 104 and 36 from 156, so the 104 entry is returned.
            return Sizes.WithMinValue(x => Math.Abs(edge - x.Edge));
        }

        #endregion
    }
}
