/*
 * Fills a 13 by 13 Grid with one Border per cell and colours each cell by its position. Cells
 * below the diagonal (row > column) take the suit brush, cells on the diagonal take the pair
 * brush, and cells above it take the offsuit brush. Each brush is read from ConfigPreflopDiagram
 * on first use and then reused for all 169 cells of this instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Config;
using Common;

namespace ZenreVex.DataView
{
    public class PreflopDiagramBackgroundView : Grid
    {
        #region Fields

        /// <summary>
        /// Each field stays null until its property is first read, then holds the brush built from
        /// the config colour.
        /// </summary>
        private Brush backgroundSuitBrush;
        private Brush backgroundOffsuitBrush;
        private Brush backgroundPairBrush;

        #endregion

        #region Constructors

        /// <summary>
        /// Lays out the 13 by 13 cell backgrounds for the chart size, with a one pixel gap between
        /// cells when the size keeps one.
        /// </summary>
        public PreflopDiagramBackgroundView(PreflopDiagramSize size)
        {
            // Sets up the 13 columns and 13 rows that the SetRow and SetColumn calls below index
            // into.
            this.AddColumns(13).AddRows(13);
            for (int row = 0; row < 13; row++)
            {
                for (int column = 0; column < 13; column++)
                {
                    var cell = new Border
                    {
                        Background = GetBackgroundBrush(row, column),
                        Margin = size.MarginBetwwenCells ? new Thickness(0.5) : new Thickness()
                    };
                    Grid.SetRow(cell, row);
                    Grid.SetColumn(cell, column);
                    Children.Add(cell);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Converts the config colour once per view instance, not once per cell.
        /// </summary>
        private Brush SuitBackground
        {
            get
            {
                if (backgroundSuitBrush == null)
                    backgroundSuitBrush = ConfigPreflopDiagram.I.SuitBackground.ToBrush();

                return backgroundSuitBrush;
            }
        }

        private Brush OffsuitBackground
        {
            get
            {
                if (backgroundOffsuitBrush == null)
                    backgroundOffsuitBrush = ConfigPreflopDiagram.I.OffsuitBackground.ToBrush();

                return backgroundOffsuitBrush;
            }
        }

        private Brush PairBackground
        {
            get
            {
                if (backgroundPairBrush == null)
                    backgroundPairBrush = ConfigPreflopDiagram.I.SuitBackground.ToBrush();

                return backgroundPairBrush;
            }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Row 1, column 0 gives the suit brush, row 5, column 5 gives the pair brush, and row 0,
        /// column 1 gives the offsuit brush.
        /// </summary>
        private Brush GetBackgroundBrush(int row, int column)
        {
            if (row > column)
                return SuitBackground;
            else if (row == column)
                return PairBackground;

            return OffsuitBackground;
        }

        #endregion
    }
}
