using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        /// <summary>
        /// Drawn over the chart only; the mouse goes through to the cells.
        /// </summary>
        public PreflopDiagramCardsMarkers(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        private Brush textBrush = Brushes.White;

        /// <summary>
        /// Draws the thirteen rank letters outside the chart, one above each column and one left of
        /// each row, offset a quarter cell from the cell edge.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(AdornedElement.RenderSize);

            double cellWidth = adornedElementRect.Width / 13;
            double cellHeight = adornedElementRect.Height / 13;

            string ranks = "AKQJT98765432";

            FormattedText formattedText;

            // Index 0 is the ace, which is drawn nowhere because of the check below; only ranks K
            // through 2 get labels.
            for (int i = 0; i < 13; i++)
            {
                formattedText = GetFormattedText(ranks.Substring(i, 1));

                if (i != 0)
                {
                    // The x coordinate is negative, so row labels sit in the cell-width strip left
                    // of the chart.
                    Point point1 = new Point(cellWidth / 4 - cellWidth, adornedElementRect.Height / 13 * i);
                    // The y coordinate is negative, so column labels sit just above the chart, one
                    // pixel clear of the text height.
                    Point point2 = new Point(cellWidth * i + cellWidth / 4, -formattedText.Height - 1);

                    drawingContext.DrawText(formattedText, point2);
                    drawingContext.DrawText(formattedText, point1);
                }
            }
        }

        private FormattedText GetFormattedText(string text)
        {
            return new FormattedText(text, CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, FontProvider.ArialTypeface,10, textBrush);
        }
    }
}
