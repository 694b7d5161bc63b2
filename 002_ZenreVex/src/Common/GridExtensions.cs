using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public static class GridExtensions
    {
        /// <summary>
        /// Adds the element to the grid at the column and row, with a margin of the given width on
        /// each side, spanning the columns and rows.
        /// </summary>
        public static T Add<T>(this Grid grid, T element, int column, int row, double margin, int columnSpan = 1, int rowSpan = 1)
            where T : FrameworkElement
        {
            element.Margin = new Thickness(margin);
            Grid.SetColumn(element, column);
            Grid.SetRow(element, row);
            Grid.SetColumnSpan(element, columnSpan);
            Grid.SetRowSpan(element, rowSpan);
            grid.Children.Add(element);
            return element;
        }
    }
}
