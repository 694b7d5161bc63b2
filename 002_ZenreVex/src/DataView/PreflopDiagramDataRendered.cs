using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws the filled cells of a 13 by 13 preflop chart in one element (no child per cell) and
    /// tells which cell's hands are under the pointer.
    /// </summary>
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {
        private readonly List<PreflopDiagramCellRenderData> cells;
        private readonly double cellSize;
        private readonly BrushCache brushCache;
        private readonly PreflopDiagramSize diagramSize;

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellSize, BrushCache brushCache, PreflopDiagramSize diagramSize)
        {
            this.cells = cells ?? new List<PreflopDiagramCellRenderData>();
            this.cellSize = cellSize;
            this.brushCache = brushCache ?? BrushCache.Default;
            this.diagramSize = diagramSize;
            Width = cellSize * 13;
            Height = cellSize * 13;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Transparent background so the whole chart takes the pointer.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, cellSize * 13, cellSize * 13));

            // Cells are inset by a pixel when the size keeps a margin between them.
            double inset = diagramSize != null && diagramSize.MarginBetwwenCells ? 0.5 : 0;
            foreach (PreflopDiagramCellRenderData cell in cells)
            {
                Rect rect = GetCellRect(cell);
                Rect inner = new Rect(rect.X + inset, rect.Y + inset, rect.Width - 2 * inset, rect.Height - 2 * inset);
                if (cell.IsSplit)
                {
                    // Raises below the diagonal from the top left corner, calls above it.
                    drawingContext.DrawGeometry(brushCache.GetBrush(cell.GetColor(true)), null,
                        Triangle(inner.TopLeft, inner.BottomRight, inner.BottomLeft));
                    drawingContext.DrawGeometry(brushCache.GetBrush(cell.GetColor(false)), null,
                        Triangle(inner.TopLeft, inner.TopRight, inner.BottomRight));
                }
                else
                {
                    bool raise = cell.IsDouble ? cell.RaiseHands.Count > 0 : cell.IsRaise;
                    drawingContext.DrawRectangle(brushCache.GetBrush(cell.GetColor(raise)), null, inner);
                }

                if (diagramSize != null && diagramSize.ShowHandsCounts)
                {
                    double fontSize = diagramSize.HandsCountFontSizeReduced > 0 ? diagramSize.HandsCountFontSizeReduced : 10;
                    var text = new FormattedText(cell.AllHands.Count.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                        FlowDirection.LeftToRight, FontProvider.ArialTypeface, fontSize,
                        cell.GetColor(cell.IsDouble ? cell.RaiseHands.Count > 0 : cell.IsRaise).ToContrastBrush(), 1.0);
                    drawingContext.DrawText(text, new Point(rect.X + (rect.Width - text.Width) / 2, rect.Bottom - text.Height));
                }
            }
        }

        /// <summary>
        /// The hands of the cell under the point: in a split cell those of the triangle under it.
        /// </summary>
        public object GetHitedDrawnElement(Point point)
        {
            foreach (PreflopDiagramCellRenderData cell in cells)
            {
                Rect rect = GetCellRect(cell);
                if (!rect.Contains(point))
                    continue;

                if (!cell.IsSplit)
                    return cell.IsDouble ? (cell.RaiseHands.Count > 0 ? cell.RaiseHands : cell.CallHands) : cell.AllHands;

                // Below the diagonal (x - left < y - top) is the raise triangle.
                return point.X - rect.X < point.Y - rect.Y ? cell.RaiseHands : cell.CallHands;
            }

            return null;
        }

        private Rect GetCellRect(PreflopDiagramCellRenderData cell)
        {
            return new Rect(cell.Column * cellSize, cell.Row * cellSize, cellSize, cellSize);
        }

        private static Geometry Triangle(Point a, Point b, Point c)
        {
            var figure = new PathFigure { StartPoint = a, IsClosed = true, IsFilled = true };
            figure.Segments.Add(new LineSegment(b, false));
            figure.Segments.Add(new LineSegment(c, false));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            geometry.Freeze();
            return geometry;
        }
    }
}
