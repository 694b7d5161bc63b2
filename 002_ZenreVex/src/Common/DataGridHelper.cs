namespace ZenreVex.Common {
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;
    using Common;
    
    /// <summary>
    /// Class contains attributes that provide data binding support for DataGrid class of the System.Windows.Controls namespace.
    /// For bindable column provides ability to also bind its column order index.
    /// Enables COLLECTION BINDING of DataGrid`s Columns property and allows to dynamic control the display of columns.
    /// Provides Custom Sorting support with ICustomSorter interface and SortingColumnID.
    /// </summary>
   public class DataGridHelper {

        /// <summary>
        ///  CollectionContainingBindableColumns dependency property that is set to a collection that derives from IEnumerable that contains bindable TextDataGridColumn columns or same object types of them
        ///  Settable in : XAML or C#
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty 
            = DependencyProperty.RegisterAttached("BindableColumns",
            typeof(ObservableCollection<DataGridColumn>),
            typeof(DataGridHelper),
            new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(),
                new PropertyChangedCallback(BindableColumns_PropertyChanged)));

        /// <summary>
        /// CustomSorter dependency property that is set to an object that implements ICustomSorter interface
        /// and provides custom sorting logic for elements in a collection.
        /// Settable in : C#
        /// </summary>
        public static readonly DependencyProperty CustomSorterProperty
            = DependencyProperty.RegisterAttached("CustomSorter", typeof(ICustomSorter),
            typeof(DataGridHelper));

        /// <summary>
        /// CustomSorterProperty dependency property that should be set to TRUE in order to provide custom sorting logic for Sorting event of the DataGrid.
        /// Settable in : XAML or C#
        /// </summary>
        public static readonly DependencyProperty AllowCustomSortProperty
            = DependencyProperty.RegisterAttached("AllowCustomSort",
            typeof(bool), typeof(DataGridHelper),
            new UIPropertyMetadata(false, new PropertyChangedCallback(AllowCustomSortChanged)));

        /// <summary>
        /// ColumnIdProperty property that should be set an ID value for a particular Column, it should be different for every Column
        /// Settable in : XAML or C#
        /// </summary>
        public static readonly DependencyProperty ColumnIdProperty
            = DependencyProperty.RegisterAttached("ColumnId",
            typeof(string), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// SortColumnProperty ColumnIdProperty property that should be set the same value as ColumnIdProperty for a column that should be used to make sorting on it.
        /// Settable in : XAML or C#
        /// </summary>
        public static readonly DependencyProperty SortingColumnIdProperty
            = DependencyProperty.RegisterAttached("SortingColumnId",
            typeof(string), typeof(DataGridHelper),
            new FrameworkPropertyMetadata(null,
            new PropertyChangedCallback(SortColumn_PropertyChanged)));

        /// <summary>
        /// SubscribedOnItemsChanged dependency property that should be settable to True/False, so subscriptions to 
        /// the ItemsSource would not continue to call repeatedly.
        /// Settable in : XAML or C# 
        /// </summary>
        public static readonly DependencyProperty SubscribedOnItemsChangedProperty
            = DependencyProperty.RegisterAttached("SubscribedOnItemsChanged",
            typeof(bool), typeof(DataGridHelper), new PropertyMetadata(false));

        /// <summary>
        /// ToSortInUIThread dependency property is responsible for either you want to sort in UI thread or create a new thread for sorting
        /// In certains cases, when you using many different things in the columns and row controls(i.e. many bindings in DataGridTexColumn)
        /// and wanna sort them, you can see exeptions that UI control was created in different thread, than rest of them
        /// and it`s not possible to use in the same thread. This dependency was created to handle this odd situation 
        /// XAML or C# can be used for manipulating this dependency property
        /// </summary>
        public static readonly DependencyProperty ToSortInUIThreadProperty
            = DependencyProperty.RegisterAttached("ToSortInUIThread",
            typeof(bool), typeof(DataGridHelper), new PropertyMetadata(true));

        /// <summary>
        /// Handles bindable columns collection changes and adds these TextDataGridColumn`s contained in a collection to the DataGrid
        /// </summary>
        /// <param name="d">DependencyObject associated with the dependency property</param>
        /// <param name="e">DependencyProperty change arguments</param>
        static void BindableColumns_PropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
               // If d is not a DataGrid, dataGrid is null and the Clear below throws.
               var dgh = new { dataGrid = d as DataGrid };
               var newColumns = e.NewValue as ObservableCollection<DataGridColumn>;
               // Columns are cleared first, so setting a new collection replaces the columns and
               // never merges with the old ones.
               dgh.dataGrid.Columns.Clear();
               
               // If there are no persisted ColumnHeaders, just return.
               if (newColumns == null)
                   return;

               // Iterate through the ColumnHeaders and add them to the DG.
               foreach (var dataGridColumn in newColumns)
                   dgh.dataGrid.Columns.Add(dataGridColumn);

               // Make sure that the ColumnHeader added or removed are added or removed from the DataGrid.
               newColumns.CollectionChanged += (sender, e2) => {
                   NotifyCollectionChangedEventArgs args = e2;
                   switch (args.Action) {
                       case NotifyCollectionChangedAction.Add:
                           foreach (DataGridColumn dataGridColumn in args.NewItems)
                               dgh.dataGrid.Columns.Add(dataGridColumn);
                           break;
                       case NotifyCollectionChangedAction.Move:
                           // Move assumes the grid's columns keep the same order as the
                           // collection, so the indexes line up only while the two stay in step.
                           dgh.dataGrid.Columns.Move(args.OldStartingIndex, args.NewStartingIndex);
                           break;
                       case NotifyCollectionChangedAction.Replace:
                           // Replace copies only the first new item and uses the collection index
                           // as the grid index.
                           dgh.dataGrid.Columns[args.NewStartingIndex] = args.NewItems[0] as DataGridColumn;
                           break;
                       case NotifyCollectionChangedAction.Remove:
                           foreach (DataGridColumn dataGridColumn in args.OldItems)
                               dgh.dataGrid.Columns.Remove(dataGridColumn);
                           break;
                       // A Reset from ObservableCollection.Clear carries no NewItems, so the grid
                       // simply ends up empty.
                       case NotifyCollectionChangedAction.Reset:
                           dgh.dataGrid.Columns.Clear();
                           if (args.NewItems != null)
                               foreach (DataGridColumn dataGridColumn in args.NewItems)
                                   dgh.dataGrid.Columns.Add(dataGridColumn);
                           break;
                   }
               };
        }

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value) {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element) {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn) {
            return (ICustomSorter)(gridColumn.GetValue(CustomSorterProperty));
        }

        public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value) {
            gridColumn.SetValue(CustomSorterProperty, value);
        }

        public static bool GetAllowCustomSort(DataGrid grid) {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }

        public static void SetAllowCustomSort(DataGrid grid, bool value) {
            grid.SetValue(AllowCustomSortProperty, value);
        }

        /// <summary>
        /// Handles subscribes on Sorting event of the DataGrid on a provided dp(DataGrid)
        /// </summary>
        /// <param name="d">DependencyObject associated with the dependency property</param>
        /// <param name="e">DependencyProperty change arguments</param>
        static void AllowCustomSortChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
            var sortableDataGrid = d as DataGrid;
            if (sortableDataGrid == null)
                return;

            var oldValue = (bool)e.OldValue;
            var newValue = (bool)e.NewValue;

            // Only a change from false to true subscribes; every other change unsubscribes, so the
            // Sorting handler is never added twice.
            if (oldValue == false && newValue == true) {
                sortableDataGrid.Sorting += SortableDataGrid_Sorting;
            } else {
                sortableDataGrid.Sorting -= SortableDataGrid_Sorting;
            }
        }

        /// <summary>
        /// Handles sorting of the DataGrid
        /// </summary>
        static void SortableDataGrid_Sorting(object sender,
            DataGridSortingEventArgs e) {
            var sortableDataGrid = sender as DataGrid;
            // The flag is checked again, so a handler left attached while the flag is false does
            // nothing.
            if (sortableDataGrid == null || !GetAllowCustomSort(sortableDataGrid)) return;

            var dataView = sortableDataGrid.ItemsSource as ListCollectionView;
            // Custom sorting needs the CustomSort of a ListCollectionView; any other ItemsSource
            // throws here even when the column has no sorter.
            if (dataView == null)
                throw new Exception("The DataGrid's ItemsSource property must be of type, "
                    + "ListCollectionView");

            var customSorter = GetCustomSorter(e.Column);
            // A column without a sorter falls back to the grid's default sorting because Handled
            // stays false.
            if (customSorter == null)
                return;

            // Handled is set so the grid does not apply its own sort after the custom one.
            e.Handled = true;

            // Any state other than Ascending, including null for an unsorted column, goes to
            // Ascending; Ascending flips to Descending.
            var direction = (e.Column.SortDirection != ListSortDirection.Ascending)
                ? ListSortDirection.Ascending : ListSortDirection.Descending;

            customSorter.SortDirection = direction;
            // The column's SortDirection is set by hand because a handled event leaves the header
            // arrow unchanged.
            e.Column.SortDirection = direction;

            // Setting CustomSort makes the view sort again with this comparer and replaces any
            // SortDescriptions.
            dataView.CustomSort = customSorter;
        }

        /// <summary>
        /// Gets the ColumnIdProperty
        /// </summary>
        public static string GetColumnId(DependencyObject obj) {
            return (string)obj.GetValue(ColumnIdProperty);
        }

        /// <summary>
        /// Sets the ColumnIdProperty
        /// </summary>
        public static void SetColumnId(DependencyObject obj, string value) {
            obj.SetValue(ColumnIdProperty, value);
        }

        /// <summary>
        /// Gets the SortColumnProperty
        /// </summary>
        public static string GetSortingColumnId(DependencyObject obj) {
            return (string)obj.GetValue(SortingColumnIdProperty);
        }


        /// <summary>
        /// Sets the SortColumnProperty
        /// </summary>
        public static void SetSortingColumnId(DependencyObject obj, string value) {
            obj.SetValue(SortingColumnIdProperty, value);
        }

        /// <summary>
        /// Gets the SubscribedOnItemsChanged dependency property
        /// </summary>
        public static bool GetSubscribedOnItemsChanged(DependencyObject obj) {
            return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
        }

        /// <summary>
        /// Sets the SubscribedOnItemsChanged dependency property
        /// </summary>
        public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value) {
            obj.SetValue(SubscribedOnItemsChangedProperty, value);
        }

        /// <summary>
        /// Gets the ToSortInUIThread dependency property
        /// </summary>
        public static bool GetToSortInUIThread(DependencyObject obj) {
            return (bool)obj.GetValue(ToSortInUIThreadProperty);
        }

        /// <summary>
        /// Sets the ToSortInUIThread dependency property
        /// </summary>
        public static void SetToSortInUIThread(DependencyObject obj, bool value) {
            obj.SetValue(ToSortInUIThreadProperty, value);
        }

        /// <summary>
        /// Handles changes of the SortingColumnId property
        /// </summary>
        static void SortColumn_PropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
            DataGrid sortableDataGrid = d as DataGrid;

            // The flag makes sure the ItemsSource listener is added only once per grid, however
            // many times the sorting column id changes.
            if (!GetSubscribedOnItemsChanged(sortableDataGrid)) {
                var descriptor = DependencyPropertyDescriptor.
                    FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
                if (descriptor != null)
                    descriptor.AddValueChanged(sortableDataGrid, ItemsSource_Changed);
                SetSubscribedOnItemsChanged(sortableDataGrid, true);
            };

            // Strings are compared here as objects, by reference, so equal text held in different
            // instances still triggers a sort again.
            if (e.OldValue != e.NewValue)
                SortingColumn_UpdateSorting(sortableDataGrid, (string)e.NewValue);
        }

        /// <summary>
        /// Reapplies sorting when the ItemsSource of the DataGrid changes
        /// </summary>
        static void ItemsSource_Changed(object sender, EventArgs e) {
            var grid = (DataGrid)sender;
            // A new ItemsSource brings a new view without the earlier SortDescriptions, so the
            // chosen column's sort is applied again.
            if (GetSortingColumnId(grid) != null)
                SortingColumn_UpdateSorting(grid, GetSortingColumnId(grid));
        }

        /// <summary>
        /// Updates sorting for a column
        /// </summary>
        static void SortingColumn_UpdateSorting(DataGrid grid, string columnToSortId) {
            // The old descriptions are cleared first, so at most one column sorts at a time.
            grid.Items.SortDescriptions.Clear();
            foreach (var dataGridTextColumn in grid.Columns) {
                if (GetColumnId(dataGridTextColumn) == columnToSortId) {
                    // If ToSortInUIThread is false, no SortDescription is added, yet the header
                    // still shows Descending.
                    if (GetToSortInUIThread(grid))
                        grid.Items.SortDescriptions.Add(new SortDescription(dataGridTextColumn.SortMemberPath, 
                ListSortDirection.Descending));
                    // Sorting by id is always Descending. Every other column gets null so only one
                    // header arrow shows; when no id matches, the grid is left unsorted.
                    dataGridTextColumn.SortDirection = ListSortDirection.Descending;
                } else dataGridTextColumn.SortDirection = null;
            }
        }
    }
}
