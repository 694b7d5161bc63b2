/*
 * Draws table lines over a DynamicGrid: an outer border, then an outline around each child, placed
 * at its cell's offset and sized to the child's own rendered size. OnRender reads the arranged
 * column widths and row heights, so ArrangeOverride forces a redraw after each arrange.
 */
using System.Windows;
using Common;
using System.Windows.Controls;
using System.Windows.Media;

using ZenreVex.Common;

using Gurock.SmartInspect;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableGrid : DynamicGrid
    {
		public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register(
		"GridBrush", typeof(Brush), typeof(StatsTableGrid), new PropertyMetadata(Brushes.Gray));

		public static readonly DependencyProperty GridThicknessProperty = DependencyProperty.Register(
		"GridThickness", typeof(double), typeof(StatsTableGrid), new PropertyMetadata(0.4));

		public Brush GridBrush
		{
			get => (Brush)GetValue(GridBrushProperty);
			set => SetValue(GridBrushProperty, value);
		}

		public double GridThickness
		{
			get => (double)GetValue(GridThicknessProperty);
			set => SetValue(GridThicknessProperty, value);
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			var retVal = base.ArrangeOverride(arrangeSize);
			InvalidateVisual();
			return retVal;
		}


		protected override void OnRender(DrawingContext dc)
		{
			// The pen is half the configured thickness, so the default of 0.4 strokes at 0.2.
			// Where cells touch, their shared edge is stroked twice.
			var pen = new Pen(GridBrush, GridThickness / 2);
			dc.DrawRectangle(null, pen, new Rect(0, 0, RenderSize.Width, RenderSize.Height));

			var columns = new double[ColumnDefinitions.Count];
			double[] rows;
			{
				// Prepare drawing column lines
				double offset = 0;
				for (var i = 0; i < ColumnDefinitions.Count; i++)
				{
					// Running sums give each column's left edge: widths of 50, 30 and 20 yield
					// offsets 0, 50 and 80.
					columns[i] = offset;
					offset += ColumnDefinitions[i].ActualWidth;
				}
			}
			{
				// Prepare drawing row lines
				rows = new double[RowDefinitions.Count];
				double offset = 0;
				for (int i = 0; i < RowDefinitions.Count; i++)
				{ 
					rows[i] = offset;
					offset += RowDefinitions[i].ActualHeight;
				}
			}

			foreach (UIElement item in Children)
			{
				int column = Grid.GetColumn(item);
				int row = Grid.GetRow(item);
				// A grid with no column or row definitions has empty arrays, so every child is
				// logged and skipped and only the outer border is drawn.
				if (columns.Length <= column)
				{
					LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Column = {column} is out of possible range {columns.Length}");
					continue;
				}
				if (rows.Length <= row)
				{
					LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Row = {row} is out of possible range {rows.Length}");
					continue;
				}
				dc.DrawRectangle(null, pen, new Rect(new Point(columns[Grid.GetColumn(item)], rows[Grid.GetRow(item)]), item.RenderSize));
			}
			base.OnRender(dc);
		}
	}
}
