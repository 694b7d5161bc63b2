using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One of the edge lengths the starting-hand chart may be drawn at (PreflopDiagramAllowedSizes)
    /// with what is drawn at that size.
    /// </summary>
    public class PreflopDiagramSize
    {
        public int Id { get; set; }

        /// <summary>
        /// Side of the square chart; a cell is Edge / 13.
        /// </summary>
        public double Edge { get; set; }

        public bool ShowCardMarkers { get; set; }
        public bool ShowGridLines { get; set; }
        public bool MarginBetwwenCells { get; set; } = true;
        public bool ShowCellAbbreviations { get; set; }
        public double CellAbbrFontSize { get; set; }
        public FontWeight AbbreviationFontWeight { get; set; } = FontWeights.Normal;
        public bool ShowHandsCounts { get; set; }

        /// <summary>
        /// Font size of the hands counts when they are drawn smaller than the abbreviations; 0
        /// keeps the abbreviation size.
        /// </summary>
        public double HandsCountFontSizeReduced { get; set; }

        public double CornerRadius { get; set; }
    }
}
