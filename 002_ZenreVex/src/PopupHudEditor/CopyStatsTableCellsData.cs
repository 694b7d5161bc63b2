using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cells copied or cut from a stats table into the buffer. The cells are kept as copies placed
    /// from column 0 and row 0; Column and Row tell where they were taken from.
    /// </summary>
    public class CopyStatsTableCellsData
    {
        public CopyStatsTableCellsData(List<StatsTableCell> cells, bool toCut, StatsTableViewModel source, int column, int row)
        {
            Cells = cells.Select(x => x.CloneByProto()).ToList();
            ToCut = toCut;
            Source = source;
            Column = column;
            Row = row;
        }

        public List<StatsTableCell> Cells { get; }

        /// <summary>
        /// The cells were cut: pasting them clears them in the source table.
        /// </summary>
        public bool ToCut { get; }

        public StatsTableViewModel Source { get; }

        public int Column { get; }

        public int Row { get; }
    }
}
