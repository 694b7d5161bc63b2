/*
 * Hosts the hands DataGrid. Once a binding target update leaves the grid with an items source, it
 * subscribes to that collection's changes, and each change makes the first column measure itself
 * again for the new rows.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for HandsDataGrid.xaml
    /// </summary>
    public partial class HandsDataGrid : UserControl
    {
        public HandsDataGrid()
        {
            InitializeComponent();
        }

        private void RootDataGrid_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (RootDataGrid.ItemsSource != null)
            {
                RootDataGrid.ItemsSource.Cast<ObservableCollection<HandInTabsData>>().CollectionChanged += OnHandsCollectionChanged;
            }
        }

        private void OnHandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Setting the same star width again would change nothing. Dropping the width to zero
            // and running a layout pass first makes restoring star width take effect.
            RootDataGrid.Columns[0].Width = new DataGridLength(0);
            RootDataGrid.UpdateLayout();
            RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }
    }
}
