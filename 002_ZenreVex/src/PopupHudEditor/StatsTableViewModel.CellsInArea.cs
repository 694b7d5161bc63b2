/*
 * Finds the stats-table cells lying under a rectangle. Columns and rows are scanned separately for
 * the lowest and highest index that intersects the area, and the cells of that block come from
 * GetCells. If no column or no row intersects, nothing is yielded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public IEnumerable<StatsTableCellViewModel> GetInArea(Rect area)
        {
            // Starting at the int extremes lets the first intersecting column become both the
            // minimum and the maximum.
            int minColumn = int.MaxValue;
            int maxColumn = int.MinValue;
            bool firstFound = false;
            for (int column = 0; column < ColumnsCount; column++)
            {
                if (!IsColumnIntersectsWith(column, area))
                    continue;

                minColumn = Math.Min(minColumn, column);
                maxColumn = Math.Max(maxColumn, column);
                firstFound = true;
            }

            if (!firstFound)
                yield break;

            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            bool found = false;
            for (int row = 0; row < RowsCount; row++)
            {
                if (!IsRowIntersectsWith(row, area))
                    continue;

                minRow = Math.Min(minRow, row);
                maxRow = Math.Max(maxRow, row);
                found = true;
            }

            if (!(firstFound && found))
                yield break;

            // Gaps are filled: if only columns 2 and 4 intersect, bounds 2 and 4 still go to
            // GetCells.
            foreach (StatsTableCellViewModel cell in GetCells(minColumn, minRow, maxColumn, maxRow))
            {
                yield return cell;
            }
        }
    }
}
