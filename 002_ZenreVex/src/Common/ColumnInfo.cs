/*
 * Snapshots a DataGrid column's id, sort direction, width and display index into a
 * protobuf-serializable record and can later write those values back onto a column.
 * SavableDataGrid builds one per column with the column constructor, and calls Apply on the column
 * with the matching id when a saved list is assigned.
 */
using System.ComponentModel;
using System.Windows.Controls;
using ProtoBuf;

namespace ZenreVex.Common
{
    [ProtoContract]
    public partial class ColumnInfo
    {
        [ProtoMember(1)] public string ColumnId;
        [ProtoMember(2)] public ListSortDirection? SortDirection;
        /// <summary>
        /// Protobuf tag numbers, not field order, identify each value on the wire, so changing a
        /// tag breaks reading data saved earlier.
        /// </summary>
        [ProtoMember(4)] public double WidthValue;
        [ProtoMember(5)] public DataGridLengthUnitType WidthType;
        [ProtoMember(3)] public int DisplayIndex;

        public ColumnInfo()
        {
        }

        /// <summary>
        /// The column's current id, sort, width and position.
        /// </summary>
        public ColumnInfo(DataGridColumn column)
        {
            ColumnId = SavableDataGrid.GetColumnInfoId(column);
            SortDirection = column.SortDirection;
            WidthValue = column.Width.Value;
            WidthType = column.Width.UnitType;
            DisplayIndex = column.DisplayIndex;
        }

        /// <summary>
        /// Each value is written only where the column permits the matching user action.
        /// </summary>
        public void Apply(DataGridColumn column, int gridColumnCount, SortDescriptionCollection sortDescriptions)
        {
            //Find maximum display index which is [0, column count - 1].
            //In other words - find the last column.
            var maxIndex = gridColumnCount == 0 ? 0 : gridColumnCount - 1;

            if (column.CanUserResize)
            {
                column.Width = new DataGridLength(WidthValue, WidthType);
            }

            if (column.CanUserSort)
            {
                column.SortDirection = SortDirection;
            }

            // The index is clamped to the last column, e.g. a saved index 5 in a 3-column grid
            // becomes 2.
            if (column.DisplayIndex != DisplayIndex && column.CanUserReorder)
                column.DisplayIndex = DisplayIndex <= maxIndex ? DisplayIndex : maxIndex;

        }
    }
}
