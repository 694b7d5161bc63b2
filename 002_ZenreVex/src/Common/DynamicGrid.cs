/*
 * A Grid whose columns and rows are set by count instead of being declared. Whenever either count
 * changes, one shared callback adds Auto-sized definitions or removes them from the end until both
 * collections match their counts. With both counts at their default of zero no definitions exist,
 * and the grid acts as a single cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A grid whose columns and rows are set by count (ColumnsCount, RowsCount, bindable) rather
    /// than declared; each column and row sizes to its content.
    /// </summary>
    public class DynamicGrid : Grid
    {
        public static readonly DependencyProperty ColumnsCountProperty = DependencyProperty.Register(
            "ColumnsCount", typeof(int), typeof(DynamicGrid), new PropertyMetadata(0, OnCountChanged));

        public static readonly DependencyProperty RowsCountProperty = DependencyProperty.Register(
            "RowsCount", typeof(int), typeof(DynamicGrid), new PropertyMetadata(0, OnCountChanged));

        public int ColumnsCount
        {
            get => (int)GetValue(ColumnsCountProperty);
            set => SetValue(ColumnsCountProperty, value);
        }

        public int RowsCount
        {
            get => (int)GetValue(RowsCountProperty);
            set => SetValue(RowsCountProperty, value);
        }

        /// <summary>
        /// Both collections are brought in line on each change, whichever count changed. For
        /// example, ColumnsCount changing from 2 to 4 adds two Auto columns, and changing from 4 to
        /// 1 removes the last three.
        /// </summary>
        private static void OnCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DynamicGrid)d;
            // New columns and rows are always Auto, so each sizes to its widest or tallest child.
            while (grid.ColumnDefinitions.Count < grid.ColumnsCount)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Removal starts from the end, so the definitions at lower indices keep their sizes.
            while (grid.ColumnDefinitions.Count > grid.ColumnsCount)
                grid.ColumnDefinitions.RemoveAt(grid.ColumnDefinitions.Count - 1);
            while (grid.RowDefinitions.Count < grid.RowsCount)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            while (grid.RowDefinitions.Count > grid.RowsCount)
                grid.RowDefinitions.RemoveAt(grid.RowDefinitions.Count - 1);
        }
    }
}
