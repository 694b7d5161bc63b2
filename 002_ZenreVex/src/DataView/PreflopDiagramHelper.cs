/*
 * Maps between the 169 cells of the preflop grid, their row and column, and hand abbreviations
 * such as AKs, and attaches the grid's overlay adorners. A cell number is row * 13 + column, with
 * index 0 meaning Ace and 12 meaning deuce on both axes. Cells on the diagonal are pairs, cells
 * above it (row < column) are suited and cells below it are offsuit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramHelper
    {
        public static void SetAdorners(FrameworkElement diagramControl, PreflopDiagramSize size)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(diagramControl);
            // Without an adorner layer above the control, nothing is drawn and no existing overlay
            // is removed.
            if (adornerLayer == null)
                return;
            // Removing both overlays first keeps repeated calls from stacking duplicates and lets
            // a turned-off option clear its overlay.
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramT5Lines));
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramCardsMarkers));
            if (size.ShowGridLines)
                adornerLayer.Add(new PreflopDiagramT5Lines(diagramControl));
            if (size.ShowCardMarkers)
                adornerLayer.Add(new PreflopDiagramCardsMarkers(diagramControl));
        }

        public static string ToPreflopcellAbbr(this int cellNmb)
        {
            // For example, 40 gives row 3, column 1, and ToPreflopCellAbbr then returns KJo.
            int row = cellNmb / 13;
            int col = cellNmb % 13;

            return ToPreflopCellAbbr(row, col);
        }

        public static string ToPreflopCellAbbr(int row, int col)
        {
            // Ascending order, so 12 - index turns grid index 0 into A.
            string symbols = "23456789TJQKA";

            string rank1 = "";
            string rank2 = "";
            string offsuited = "";

            if(row == col)
            {
                // For row = column = 6, 12 - 6 = 6 selects 8, giving 88.
                rank1 = symbols[12 - row].ToString(CultureInfo.InvariantCulture);
                rank2 = symbols[12 - col].ToString(CultureInfo.InvariantCulture);
                return rank1 + rank2;
            }

            if(row > col)
            {
                // Below the diagonal the column holds the higher rank. For (3, 1), symbols[11] = K
                // and symbols[9] = J give KJo.
                rank1 = symbols[12 - col].ToString(CultureInfo.InvariantCulture);
                rank2 = symbols[12 - row].ToString(CultureInfo.InvariantCulture);
                offsuited = "o";
            }
            else
            {
                // Above the diagonal the row holds the higher rank. For (0, 4), symbols[12] = A
                // and symbols[8] = T give ATs.
                rank1 = symbols[12 - row].ToString(CultureInfo.InvariantCulture);
                rank2 = symbols[12 - col].ToString(CultureInfo.InvariantCulture);
                offsuited = "s";
            }

            return rank1 + rank2 + offsuited;
        }

        /// <summary>
        /// Converts any cards combinations into preflop grid cell number.
        /// </summary>
        /// <param name="cards">Cards combination.</param>
        /// <returns>Cell number (from 0 to 168).</returns>
        public static int GetCellNmb(string cards)
        {
            return new PocketCards(cards).GetPreflopCellNmb();
        }

        /// <summary>
        /// Iterate through string from left to right and returns number of the cell
        /// from PreFlopDiagram. For example "66" => 112; "ATs" => 4; "KJo" => 40
        /// </summary>
        public static int GetCellNmbFromAJs(string cards)
        {
            string ranks = "AKQJT98765432";
            // Suited hands place the first rank's index as the row. Other hands swap the indices
            // and land below the diagonal. For ATs, indices 0 and 4 give cell 4. For KJo, indices
            // 1 and 3 swap to cell 3 * 13 + 1 = 40. For 66, both indices are 8, so either order
            // gives 112.
            bool isSuited = cards.EndsWith("s");
            int cardsIndex1 = ranks.IndexOf(cards[0]);
            int cardIndex2 = ranks.IndexOf(cards[1]);
            if (isSuited)
                return GetCellNmb(cardsIndex1, cardIndex2);
            return GetCellNmb(cardIndex2, cardsIndex1);
        }

        /// <summary>
        /// convert 2D to 1D index
        /// </summary>
        public static int GetCellNmb(int row, int column)
        {
            return row*13 + column;
        }

        /// <summary>
        /// Returns the number of two-card combinations a cell covers: 6 for a pair, 12 for offsuit
        /// and 4 for suited, so a full grid weighs 1326.
        /// </summary>
        public static int GetCellWeight(int cellNmb)
        {
            int row = cellNmb / 13;
            int column = cellNmb % 13;
            if (row == column)
                return 6;
            if (row > column)
                return 12;
            if (row < column)
                return 4;
            throw new ArgumentException(cellNmb.ToString());
        }

        /// <summary>
        /// Inverse of GetCellNmb(int, int) for the column.
        /// </summary>
        public static int GetColumn(int cellNmb)
        {
            return cellNmb%13;
        }

        /// <summary>
        /// Inverse of GetCellNmb(int, int) for the row.
        /// </summary>
        public static int GetRow(int cellNmb)
        {
            return cellNmb/13;
        }
    }
}
