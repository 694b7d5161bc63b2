/*
 * Draws two horizontal and two vertical thin black lines over a 13 by 13 chart, after the fifth
 * and tenth rows and columns. This splits the grid into blocks of 5, 5 and 3 cells. Positions
 * scale with the chart's current size.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramT5Lines : Adorner
    {
        public PreflopDiagramT5Lines(UIElement adornedElement)
            : base(adornedElement)
        {
            // Drawn over the chart without taking the mouse from it.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rect = new Rect(AdornedElement.RenderSize);

            double cellWidth = rect.Width / 13;
            double cellHeight = rect.Height / 13;

            // Half-unit black pen, so the lines stay lighter than the chart cells.
            var gridPen = new Pen(Brushes.Black, 0.5);

            //Horizon
            drawingContext.DrawLine(gridPen, new Point(0, 5 * cellHeight), new Point(rect.Width, 5 * cellHeight));
            // For a 260 high chart, the two lines sit at y = 100 and y = 200.
            drawingContext.DrawLine(gridPen, new Point(0, 10 * cellHeight), new Point(rect.Width, 10 * cellHeight));

            //Vertical
            drawingContext.DrawLine(gridPen, new Point(5 * cellWidth, 0), new Point(5 * cellWidth, rect.Height));
            drawingContext.DrawLine(gridPen, new Point(10 * cellWidth, 0), new Point(10 * cellWidth, rect.Height));
        }
    }
}
