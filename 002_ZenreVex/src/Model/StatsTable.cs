using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A grid of stat cells. Cells missing from the list are empty.
    /// </summary>
    [ProtoContract]
    public class StatsTable : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatsTableCell> Cells = new List<StatsTableCell>();

        [ProtoMember(2)]
        public int ColumnCount;

        [ProtoMember(3)]
        public int RowCount;

        /// <summary>
        /// In a HUD, keeps the grid instead of stacking the shown cells together.
        /// </summary>
        [ProtoMember(4)]
        public bool DisplayAsTableInHud;

        public StatsTable()
        {
        }

        public StatsTable(int columnCount, int rowCount) : this(columnCount, rowCount, Enumerable.Empty<StatsTableCell>())
        {
        }

        public StatsTable(int columnCount, int rowCount, IEnumerable<StatsTableCell> cells)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
            Cells = cells.ToList();
        }

        /// <summary>
        /// Puts the cell at its column and row, replacing the cell that was there.
        /// </summary>
        public void ReplaceCell(StatsTableCell cell)
        {
            Cells.RemoveAll(x => x.Column == cell.Column && x.Row == cell.Row);
            Cells.Add(cell);
        }
    }
}
