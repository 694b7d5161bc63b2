/*
 * DataGrid that keeps a two-way bound collection of ColumnInfo snapshots in sync with its columns,
 * in both directions. Reordering a column, changing a column's sort direction, or releasing the
 * mouse after a width change rebuilds the whole collection from the current columns. Assigning the
 * collection from outside applies each entry to the column whose ColumnInfoId attached value
 * matches. The renew flag keeps the grid's own rebuilds from being applied back onto the columns.
 * Width and sort listeners are attached on Loaded and removed on Unloaded.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class SavableDataGrid : DataGrid
    {
        /// <summary>
        /// Set by every column width change and cleared at the next left button release, so a
        /// resize drag yields one snapshot instead of one per width step.
        /// </summary>
        private bool isInternalDrag;
        /// <summary>
        /// True only while CollectionChanged assigns ColumnInfo, telling the change callback to
        /// skip re-applying.
        /// </summary>
        private bool renew;

        /// <summary>
        /// Attached string used as the key that links a column to its saved ColumnInfo entry.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoIdProperty = DependencyProperty.RegisterAttached("ColumnInfoId", typeof(string), typeof(SavableDataGrid), new PropertyMetadata(null));

        public static string GetColumnInfoId(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnInfoIdProperty);
        }

        public static void SetColumnInfoId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnInfoIdProperty, value);
        }

        public ObservableCollection<ColumnInfo> ColumnInfo
        {
            get => (ObservableCollection<ColumnInfo>)GetValue(ColumnInfoProperty);
            set => SetValue(ColumnInfoProperty, value);
        }
        public static readonly DependencyProperty ColumnInfoProperty =
            DependencyProperty.Register("ColumnInfo",
                typeof(ObservableCollection<ColumnInfo>), typeof(SavableDataGrid),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnColumnInfoChanged)));

        private static void OnColumnInfoChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var savableDataGrid = (SavableDataGrid) d;
            // Only external assignments reach ApplyColumns; the grid's own rebuild is ignored
            // here.
            if (savableDataGrid.renew == false)
                savableDataGrid.ApplyColumns();
        }

        protected override void OnInitialized(EventArgs e)
        {
            var sortDirectionPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(
                DataGridColumn.SortDirectionProperty,
                typeof(DataGridColumn));

            var sortDirectionChangedHandler = new EventHandler(SortDirectionChangedHandler);

            var widthPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(
                DataGridColumn.WidthProperty,
                typeof(DataGridColumn));

            var widthPropertyChangedHandler =
                new EventHandler(
                    WidthPropertyChangedHandler);

            // Only the columns present when Loaded fires get value-change listeners.
            Loaded += delegate
            {
                foreach (var column in Columns)
                {
                    widthPropertyDescriptor.AddValueChanged(column, widthPropertyChangedHandler);
                    sortDirectionPropertyDescriptor.AddValueChanged(
                        column, sortDirectionChangedHandler);
                }
            };

            Unloaded += delegate
            {
                foreach (var column in Columns)
                {
                    sortDirectionPropertyDescriptor.RemoveValueChanged(column,
                        sortDirectionChangedHandler);
                    widthPropertyDescriptor.RemoveValueChanged(column,
                        widthPropertyChangedHandler);
                };

            };

            base.OnInitialized(e);
        }

        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            CollectionChanged();
            base.OnColumnReordered(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (isInternalDrag)
            {
                isInternalDrag = false;
                CollectionChanged();
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        private void CollectionChanged()
        {
            renew = true;
            // A new collection is assigned rather than edited in place, so the two-way binding
            // receives the change as a new value.
            ColumnInfo = new ObservableCollection<ColumnInfo>(Columns.Select(x => new ColumnInfo(x)));
            renew = false;
        }

        private void ApplyColumns()
        {
            if (ColumnInfo == null) return;

            // Existing sort descriptions are cleared first; Apply itself only sets each column's
            // SortDirection.
            Items.SortDescriptions.Clear();

            foreach (var columnInfo in ColumnInfo)
            {
                // Entries whose id matches no column are skipped; with duplicate ids the first
                // matching column wins.
                var column = Columns.FirstOrDefault(x => columnInfo.ColumnId.Equals(GetColumnInfoId(x)));
                if (column == null) continue;

                columnInfo.Apply(column, Columns.Count, Items.SortDescriptions);
            }
        }

        private void SortDirectionChangedHandler(object sender, EventArgs e)
        {
            CollectionChanged();
        }

        private void WidthPropertyChangedHandler(object sender, EventArgs e)
        {
            // No snapshot here; it is deferred to the mouse-up handler.
            isInternalDrag = true;
        }
    }


}
