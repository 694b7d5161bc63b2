/*
 * Builds a 13 by 13 grid of centred white Arial text blocks, one per cell, with text from
 * PreflopDiagramHelper.ToPreflopCellAbbr, sized to the chart edge so that it lines up with the
 * background cells.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class PreflopDiagramForegroundView : Grid
    {
        /// <summary>
        /// The 13 by 13 cell abbreviations ("AKs", "QQ", ...) at the size's font, over the chart.
        /// </summary>
        public PreflopDiagramForegroundView(PreflopDiagramSize size)
        {
            // Setting the size here lets the view measure itself when it is used as a
            // BitmapCacheBrush target without outer sizing.
            Width = size.Edge;
            Height = size.Edge;
            this.AddColumns(13).AddRows(13);
            for (int row = 0; row < 13; row++)
            {
                for (int column = 0; column < 13; column++)
                {
                    // A size without a positive CellAbbrFontSize falls back to 10; every table
                    // entry that shows abbreviations sets one (9, 14, 14 or 19).
                    var text = new TextBlock
                    {
                        Text = PreflopDiagramHelper.ToPreflopCellAbbr(row, column),
                        FontFamily = FontProvider.Arial,
                        FontSize = size.CellAbbrFontSize > 0 ? size.CellAbbrFontSize : 10,
                        FontWeight = size.AbbreviationFontWeight,
                        Foreground = Brushes.White,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(text, row);
                    Grid.SetColumn(text, column);
                    Children.Add(text);
                }
            }
        }
    }
}
