using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;
using Point = System.Windows.Point;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteRowExecute()
		{
			if (FocusedCell == null)
			{
				return;
			}

			var column = FocusedCell.Column;
			var row = FocusedCell.Row;

			DeleteRow(FocusedCell.Row);

			// After deletion the row below moves up into the same index; when the last row was
			// deleted, focus falls back to the row above.
			var cell = GetCell(column, row) ?? GetCell(column, row - 1);

			if (cell != null)
			{
				cell.IsFocused = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MassCloneExecute()
		{
			// Duplicate filter ids are removed before the dialog sees them; a null result means
			// the dialog was cancelled and nothing changes.
			var result = Workflow.Get<IMassCloneDialogService>().ShowDialog(GetSelectedFilterIds().Distinct().ToList());

			if (result == null)
			{
				return;
			}

			// All clones are grouped in one transaction so a single undo reverts the whole mass
			// clone.
			using (new UndoTransaction(UndoRedoManager, "Mass Clone"))
			{
				var massCloneHelper = new MassCloneHelper();
				massCloneHelper.CloneSelectedCellsInserted(this, result);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
		{
			// One transaction makes clearing any number of cells a single undo step.
			using (new UndoTransaction(UndoRedoManager, "Clear cells"))
			{
				cells.ForEach(RemoveCell);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut = false)
		{
			// hack: find minimum to use as cell location anchor
			var minColumn = cells.Min(cell => cell.Column);
			var minRow = cells.Min(cell => cell.Row);

			var models = cells.Select(cell => cell.Model).ToList();

			// hack: create normalized copy in range 
			// from (first_row, first_column) to (first_row + cells_row_count, first_column + cells_column_count)
			models.ForEach(model => model.Column -= minColumn);
			models.ForEach(model => model.Row -= minRow);

			var data = new CopyStatsTableCellsData(models, toCut, this, minColumn, minRow);

			ZenreVex.Common.Buffer.SetData(data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PasteCells(IList<StatsTableCell> cells)
		{
			using (new UndoTransaction(UndoRedoManager, "Paste cells"))
			{
				// hack: offsets must be equal to FocusedCell.Column and FocusedCell.Row. There is no validation in the code!
				var maxColumn = cells.Max(cell => cell.Column);
				var maxRow = cells.Max(cell => cell.Row);

				var startColumn = FocusedCell.Column;
				var startRow = FocusedCell.Row;

				// Copied cells are normalized to start at zero, so a maximum of N yields an end
				// index of start+N-1.
				var endColumn = startColumn + maxColumn - 1;
				var endRow = startRow + maxRow - 1;

				// pre-calculate needed rows count before paste
				for (var i = startRow; i <= endRow; i++)
				{
					// skip empty nested cells rows
					if (IsCellsDefault(startColumn, i, endColumn, i))
					{
						continue;
					}

					if (i <= RowsCount)
					{
						AddRow(i);
					}
				}

				// for example: we have 2 x 3 table
				// we want to paste 50 x 60 table with offset = 1
				// so endRow = 1 + 60 - 1 = 60, endColumn = 1 + 50 - 1 = 50
				// we must add 60 - 2 + 1 = 59 rows and 50 - 3 + 1 = 48 columns
				while (endRow + 1 > RowsCount)
				{
					AddRow(RowsCount - 1);
				}

				while (endColumn + 1 > ColumnsCount)
				{
					AddColumn(ColumnsCount - 1);
				}

				foreach (var cell in cells)
				{
					var cellVm = new StatsTableCellViewModel(this, cell.CloneByProto(), UndoRedoManager, false);
					cellVm.Column += startColumn;
					cellVm.Row += startRow;

					// A single cell replaces only the cell at its own position; a spanning cell
					// removes every cell whose area overlaps it.
					if (cellVm.ColumnSpan == 1 && cellVm.RowSpan == 1)
					{
						RemoveCell(GetCell(cellVm.Column, cellVm.Row));
					}
					else
					{
						Cells.Where(c => c.Floor.IntersectsWith(cellVm.Floor)).ToList().ForEach(RemoveCell);
					}

					AddCell(cellVm, true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddColumn(int index)
		{
			using (new UndoTransaction(UndoRedoManager, "Add column"))
			{
				SetColumnsCount(ColumnsCount + 1);
				ShiftCells(index, 0, 1, 0);
				var cells = Cells.Where(c => c.ColumnSpan > 1).ToList();
				var updatedCells = new List<StatsTableCellViewModel>();
				for (var i = 0; i < RowsCount; i++)
				{
					// Where a wide cell already covers the new column in this row, its span grows
					// by one instead of adding a cell; updatedCells keeps a cell spanning several
					// rows from growing more than once.
					var cell = cells.FirstOrDefault(c => c.InRangeVertical(i) && c.InRangeHorizontal(index));
					if (cell == null || updatedCells.Contains(cell))
					{
						if (cell == null)
							AddCell(new StatsTableCellViewModel(this, new StatsTableCell(index, i, new TextCellContent()), UndoRedoManager, false), true);
					}
					else
					{
						cell.IncrementColumnSpan(1);
						updatedCells.Add(cell);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteColumn(int index)
		{
			using (new UndoTransaction(UndoRedoManager, "Delete column"))
			{
				SetColumnsCount(ColumnsCount - 1);
				// Spans shrink before cells in the column are removed and later columns shift
				// left, so wide cells lose one column instead of being deleted.
				GetWideCells().Where(c => c.InRangeHorizontal(index)).ForEach(c => c.DecrementColumnSpan(1));
				Cells.Where(c => c.Column == index).ToList().ForEach(RemoveCell);
				ShiftCells(index + 1, 0, -1, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteColumns(List<int> indexes)
		{
			var indexesCount = indexes.Count;
			var maxColumn = indexes.Max();
			using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
			{
				SetColumnsCount(ColumnsCount - indexesCount);
				Cells.Where(c => c.ColumnSpan > 0 && c.Column > maxColumn).ToList().ForEach(c => c.Column -= indexesCount);
				indexes.SortBy(index => index);
				var wideCells = GetWideCells();
				foreach (var index in indexes)
				{
					wideCells.Where(c => c.InRangeHorizontal(index)).ForEach(c => c.DecrementColumnSpan(1));
				}

				indexes.ForEach(DeleteColumn);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRow(int index)
		{
			// Index may equal RowsCount, which appends a row after the last one.
			if (index > RowsCount)
				throw new InvalidOperationException(string.Format("Trying to add row with {0} = {1} into table with RowCount = {2}", nameof(index), index, RowsCount));

			using (new UndoTransaction(UndoRedoManager, "Add row"))
			{
				SetRowsCount(RowsCount + 1);
				ShiftCells(0, index, 0, 1);
				var cells = Cells.Where(c => c.RowSpan > 1).ToList();
				var updatedCells = new List<StatsTableCellViewModel>();
				for (var i = 0; i < ColumnsCount; i++)
				{
					// Where a tall cell already covers the new row in this column, its span grows
					// by one instead of adding a cell; updatedCells keeps a cell spanning several
					// columns from growing more than once.
					var cell = cells.FirstOrDefault(c => c.InRangeHorizontal(i) && c.InRangeVertical(index));
					if (cell == null || updatedCells.Contains(cell))
					{
						if (cell == null)
							AddCell(new StatsTableCellViewModel(this, new StatsTableCell(i, index, new TextCellContent()), UndoRedoManager, false), true);
					}
					else
					{
						cell.IncrementRowSpan(1);
						updatedCells.Add(cell);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteRow(int index)
		{
			using (new UndoTransaction(UndoRedoManager, "Delete row"))
			{
				SetRowsCount(RowsCount - 1);
				// Spans shrink before the row's cells are removed and later rows shift up, so tall
				// cells lose one row instead of being deleted.
				GetWideCells().Where(c => c.InRangeVertical(index)).ForEach(c => c.DecrementRowSpan(1));
				Cells.Where(c => c.Row == index).ToList().ForEach(RemoveCell);
				ShiftCells(0, index + 1, 0, -1);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteRows(List<int> indexes)
		{
			var indexesCount = indexes.Count;
			var maxRow = indexes.Max();
			using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
			{
				SetRowsCount(RowsCount - indexesCount);
				Cells.Where(c => c.RowSpan > 0 && c.Row > maxRow).ToList().ForEach(c => c.Row -= indexesCount);
				indexes.SortBy(index => index);
				var wideCells = GetWideCells();
				foreach (var index in indexes)
				{
					wideCells.Where(c => c.InRangeVertical(index)).ForEach(c => c.DecrementRowSpan(1));
				}

				indexes.ForEach(DeleteRow);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShiftCells(int startColumn, int startRow, int dx, int dy)
		{
			// The inverse shift is pushed before the cells move: cells now at or beyond the start
			// shift to start+dx and move back by -dx, so undoing one insertion or deletion
			// restores every position.
			UndoRedoManager.Push(self => self.ShiftCells(startColumn + dx, startRow + dy, -dx, -dy), this, "");

			foreach (var cell in Cells.Where(c => c.Column >= startColumn && c.Row >= startRow))
			{
				cell.Column += dx;
				cell.Row += dy;
			}
		}
	}
}
