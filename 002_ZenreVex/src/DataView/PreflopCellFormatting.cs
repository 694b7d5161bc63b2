/*
 * Holds the background brushes, opacity and format text used to draw one preflop cell; Construct
 * builds the neutral starting state.
 */
using ZenreVex.Poker;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Represents coloring for the cell content
    /// </summary>
    public class PreflopCellFormatting
    {
        public SolidColorBrush Background { get; set; }
        public double BackgroundOpacity { get; set; }
        public string FormatString { get; set; }
        public SolidColorBrush SubpercentageBackground { get; set; }

        /// <summary>
        /// Defaults are zero opacity, WhiteSmoke for both brushes and the text NA. Each call
        /// creates new brush objects, so changing one cell's brush leaves other cells unchanged.
        /// </summary>
        public static PreflopCellFormatting Construct()
        {
            PreflopCellFormatting preflopCellFormatting = new PreflopCellFormatting();

            preflopCellFormatting.BackgroundOpacity = 0;
            preflopCellFormatting.Background = new SolidColorBrush(Colors.WhiteSmoke);
            preflopCellFormatting.SubpercentageBackground = new SolidColorBrush(Colors.WhiteSmoke);
            preflopCellFormatting.FormatString = "NA";

            return preflopCellFormatting;
        }
    }
}
