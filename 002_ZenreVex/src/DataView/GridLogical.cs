using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Logical whose element is a Grid with the given column and row sizes; children are placed by
	/// their Column and Row. An update keeps the grid and only adds or drops children's views.
	/// </summary>
	public class GridLogical : FrameworkElementLogical
	{
		public List<GridLength> Columns { get; } = new List<GridLength>();

		public List<GridLength> Rows { get; } = new List<GridLength>();

		public override FrameworkElement GetRootView()
		{
			var grid = new Grid();
			Columns.ForEach(x => grid.ColumnDefinitions.Add(new ColumnDefinition { Width = x }));
			Rows.ForEach(x => grid.RowDefinitions.Add(new RowDefinition { Height = x }));
			return SetProperties(grid);
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return rootView;
		}
	}
}
