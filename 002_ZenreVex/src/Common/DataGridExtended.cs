/*
 * A DataGrid whose multi-row selection can be bound through SelectedItemsList. Its selection
 * handler copies SelectedItems into that property and scrolls the selected item into view.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DataGridExtended : DataGrid
    {
        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(DataGridExtended), new PropertyMetadata(null));

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedItemsList = SelectedItems;

            // SelectedItem is null when nothing is selected, so scrolling is skipped in that case.
            if (SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
        }
    }
}
