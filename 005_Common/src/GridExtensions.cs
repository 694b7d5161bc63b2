using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// Fluent helpers for building grids in code. Cell positions are given column first, then
    /// row, as in the callers; the added element (or the grid) is returned for chaining.
    /// </summary>
    public static class GridExtensions
    {
        /// <summary>
        /// Adds the child at the given cell. Spans below 1 are left as they are, and a z-index of 0
        /// leaves the child in adding order; e.g. (child, 0, 0, 0, 20, 20) spans 20 rows and is
        /// drawn above its neighbours.
        /// </summary>
        public static T AddChild<T>(this Grid grid, T child, int column = 0, int row = 0, int columnSpan = 1, int rowSpan = 1, int zIndex = 0)
            where T : UIElement
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            if (columnSpan > 0)
                Grid.SetColumnSpan(child, columnSpan);
            if (rowSpan > 0)
                Grid.SetRowSpan(child, rowSpan);
            if (zIndex != 0)
                Panel.SetZIndex(child, zIndex);

            grid.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Appends count auto-sized columns.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count)
        {
            return grid.AddColumns(count, GridLength.Auto);
        }

        /// <summary>
        /// Appends count columns of the given width, each at least minWidth wide.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count, GridLength width, double minWidth = 0)
        {
            for (int i = 0; i < count; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width, MinWidth = minWidth });
            return grid;
        }

        /// <summary>
        /// Appends count auto-sized rows.
        /// </summary>
        public static Grid AddRows(this Grid grid, int count)
        {
            return grid.AddRows(count, GridLength.Auto);
        }

        public static Grid AddRows(this Grid grid, int count, GridLength height, double minHeight = 0)
        {
            for (int i = 0; i < count; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = height, MinHeight = minHeight });
            return grid;
        }

        /// <summary>
        /// Places the element in a grid cell, column first.
        /// </summary>
        public static T SetRowAndColumn<T>(this T el, int column, int row) where T : UIElement
        {
            Grid.SetColumn(el, column);
            Grid.SetRow(el, row);
            return el;
        }

        public static T SetGridSpan<T>(this T el, int columnSpan, int rowSpan) where T : UIElement
        {
            Grid.SetColumnSpan(el, columnSpan);
            Grid.SetRowSpan(el, rowSpan);
            return el;
        }

        public static ColumnDefinition ToColumnDefinition(this GridLength width)
        {
            return new ColumnDefinition { Width = width };
        }

        public static RowDefinition ToRowDefinition(this GridLength height)
        {
            return new RowDefinition { Height = height };
        }

        public static ColumnDefinition WithMinWidth(this ColumnDefinition column, double minWidth)
        {
            column.MinWidth = minWidth;
            return column;
        }

        public static RowDefinition WithMinHeight(this RowDefinition row, double minHeight)
        {
            row.MinHeight = minHeight;
            return row;
        }
    }
}
