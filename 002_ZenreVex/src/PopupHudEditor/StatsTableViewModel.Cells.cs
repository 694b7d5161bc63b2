/*
 * Maintains the stats table's grid of cell view models: it adds, inserts, removes, merges and
 * unmerges cells, finds and selects them by column and row, and adjusts their padding when the
 * table is resized. InsertCell and RemoveCell are the base pair; each wires or unwires the same
 * six cell event handlers, changes Cells and pushes an undo entry whose action calls the other
 * method. MergeCells and UnmergeCells wrap several of these calls in one UndoTransaction. Lookups
 * compare each cell's Column and Row, its top-left origin, not the area its spans cover.
 */
namespace ZenreVex.PopupHudEditor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;

	using global::Common;
	using ZenreVex.Common;
	using ZenreVex.Common.UndoRedo.Zenmenia;
	using ZenreVex.Model;
	
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		/// <summary>
		/// Removes cell and pushes undo entry.
		/// </summary>
		/// <param name="cell">The cell.</param>
		public void RemoveCell(StatsTableCellViewModel cell)
		{
			// A null cell is ignored and no undo entry is pushed.
			if (cell != null)
			{
				// The position is taken before removal so the undo action can put the cell back at
				// the same place in Cells.
				int index = Cells.IndexOf(cell);

				fmq.Invoke(cell);
				cell.IsSelected = false;
				Cells.Remove(cell);

				// These six handlers mirror the ones InsertCell attaches, so the two lists must
				// stay matched.
				cell.GotFocus -= OnCellGotFocus;
				cell.LostFocus -= OnCellLostFocus;
				cell.Selected -= OnCellSelected;
				cell.Unselected -= OnCellSelected;
				cell.DisplayOptionsChanged -= OnCellDisplayOptionsChanged;
				cell.IsHighLightedChanged -= OnCellIsHighLightedChanged;
				HighlightedCells.RemoveIfExists(cell);
				fmv.RemoveIfExists(cell);
				
				UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(prevState =>
				{
					prevState.InsertCell(index, cell);
				}), this, string.Empty);

				fmu.Invoke(cell);
			}
		}

		/// <summary>
		/// For a spanned cell, each covered position past maxRemovingColumn or past maxRemovingRow
		/// gets a new default cell, and the new cells are returned. For example, a 2x2 cell at
		/// column 2, row 1 with limits (2, 1) gets fills at (2,2), (3,1) and (3,2). Its own origin
		/// is not filled.
		/// </summary>
		public List<StatsTableCellViewModel> RemoveCellConsiderSpan(StatsTableCellViewModel cellToRemove, int maxRemovingColumn, int maxRemovingRow)
		{
			List<StatsTableCellViewModel> filledWithDefaults = new List<StatsTableCellViewModel>();
			if (cellToRemove.ColumnSpan > 1 || cellToRemove.RowSpan > 1)
			{
				for (int col = cellToRemove.Column; col <= (cellToRemove.Column + cellToRemove.ColumnSpan - 1); col++)
				{
					for (int row = cellToRemove.Row; row <= (cellToRemove.Row + cellToRemove.RowSpan - 1); row++)
					{
						if (col > maxRemovingColumn || row > maxRemovingRow)
						{
							filledWithDefaults.Add(AddCell(CreateNewCell(col, row), true));
						}
					}
				}
			}

			// The spanned cell is removed only after its area has been filled.
			RemoveCell(cellToRemove);
			return filledWithDefaults;
		}

		public StatsTableCellViewModel AddCell(StatsTableCellViewModel cell, bool pushUndo = true)
		{
			// Appends at the end of Cells.
			return InsertCell(this.Cells.Count, cell, pushUndo);
		}

		public StatsTableCellViewModel InsertCell(int index, StatsTableCellViewModel cell, bool pushUndo = true)
		{
			if (pushUndo)
			{
				// The undo action removes the cell again; pushUndo false inserts without a history
				// entry.
				UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(
					prevState =>
					{
						prevState.RemoveCell(cell);
					}), this, "");
			}

			cell.GotFocus += OnCellGotFocus;
			cell.LostFocus += OnCellLostFocus;
			cell.Selected += OnCellSelected;
			cell.Unselected += OnCellSelected;
			cell.DisplayOptionsChanged += OnCellDisplayOptionsChanged;
			cell.IsHighLightedChanged += OnCellIsHighLightedChanged;
			this.Cells.Insert(index, cell);
			((ViewModelBase)cell).Parent = this;

			fmu.Invoke(cell);

			return cell;
		}

		public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
		{
			// The minimum tuple compares Column first and Row second.
			var topLeftCell = cells.WithMinValue(o => Tuple.Create(o.Column, o.Row));
			// If the cells do not form a rectangle, nothing changes, but the top-left cell is
			// still returned.
			if (this.IsCellsMakeRectangle(cells))
			{
				using (new UndoTransaction(this.UndoRedoManager, "Merge cells"))
				{
					var bottomRightCell = cells.WithMaxValue(o => Tuple.Create(o.Column, o.Row));
					// The span reaches the far edge of the bottom-right cell. For example,
					// top-left column 1 and bottom-right column 3 with span 2 give (3+2-1)-1+1 = 4
					// columns.
					topLeftCell.SetColumnSpan((bottomRightCell.Column + bottomRightCell.ColumnSpan - 1) - topLeftCell.Column + 1);
					topLeftCell.SetRownSpan((bottomRightCell.Row + bottomRightCell.RowSpan - 1) - topLeftCell.Row + 1);
					cells.Where(cellToReplace => cellToReplace != topLeftCell).ForEach(cellToReplace => this.RemoveCell(cellToReplace));
				}
			}

			return topLeftCell;
		}

		/// <summary>
		/// Returns the fill cells together with the reduced cells, all inside one undo transaction.
		/// </summary>
		public List<StatsTableCellViewModel> UnmergeCells(IList<StatsTableCellViewModel> cells)
		{
			using (new UndoTransaction(this.UndoRedoManager, "UnmergeCells"))
			{
				var filledCells = new List<StatsTableCellViewModel>();

				foreach (var cell in cells.Where(o => o.IsMerged))
				{
					// Passing the cell's own position as the limits fills every covered position
					// except its origin, which the cell takes back at span 1x1.
					filledCells.AddRange(this.RemoveCellConsiderSpan(cell, cell.Column, cell.Row));
					cell.SetColumnSpan(1);
					cell.SetRownSpan(1);
					this.InsertCell(this.GetEstimatedCellIndex(cell.Column, cell.Row), cell);
					filledCells.Add(cell);
				}
				
				return filledCells;
			}
		}

		/// <summary>
		/// Scans Cells in order and returns the index just after a cell in the same column whose
		/// bottom edge (Row + RowSpan) equals row. For row 0 only, the index after a cell in the
		/// previous column whose bottom edge passes RowsCount is also accepted. Otherwise it
		/// returns the end of the list.
		/// </summary>
		public int GetEstimatedCellIndex(int column, int row)
		{
			int i;
			StatsTableCellViewModel tmpCell = null;
			for (i = 0; i < this.Cells.Count; ++i)
			{
				tmpCell = this.Cells[i];
				if (column == tmpCell.Column && row == tmpCell.Row + tmpCell.RowSpan)
					return i + 1;
				else if (tmpCell.Row + tmpCell.RowSpan <= this.RowsCount || row != 0)
					continue;

				if (column == tmpCell.Column + 1)
					return i + 1;
			}
			
			return this.Cells.Count;
		}

		public StatsTableCellViewModel GetCell(int column, int row)
		{
			// A position covered by another cell's span but not its origin gives null.
			return this.Cells.FirstOrDefault(cell => cell.Column == column && cell.Row == row);
		}

		public StatsTableCellViewModel ReplaceCell(StatsTableCellViewModel cell)
		{
			// Each cell whose origin lies inside the new cell's area is removed before the new
			// cell is appended.
			this.GetCells(new IntRect(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList().ForEach(replacedCell => this.RemoveCell(replacedCell));
			this.AddCell(cell);
			return cell;
		}

		public void SelectCell(int column, int row, bool toSelect = true)
		{
			SelectCell(this.GetCell(column, row), toSelect);
		}

		public void SelectCell(StatsTableCellViewModel cell, bool toSelect = true)
		{
			cell.IsSelected = toSelect;
		}

		public void SelectCells(int minColumn, int minRow, int maxColumn, int maxRow, bool toSelect = true)
		{
			this.Cells.Where(cell => cell.Row >= minRow && cell.Row <= maxRow && cell.Column >= minColumn && cell.Column <= maxColumn).ToList().ForEach(cell => this.SelectCell(cell, toSelect));
		}

		public IEnumerable<StatsTableCellViewModel> GetCells(IntRect bounds)
		{
			// Right and Bottom are reduced by one to give the inclusive maximums used by the
			// overload below.
			return this.GetCells(bounds.X, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
		}

		public IEnumerable<StatsTableCellViewModel> GetCells(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			return this.Cells.Where(cell => cell.Row >= minRow && cell.Row <= maxRow && cell.Column >= minColumn && cell.Column <= maxColumn);
		}

		public void UnselectAllCells()
		{
			// SelectedCells is copied before each cell is deselected, and then emptied.
			this.SelectedCells.ToList().ForEach(o => o.IsSelected = false);
			this.SelectedCells.Clear();
		}

		public void OnSizeChanged(double widthDelta, double heightDelta)
		{
			foreach (var cell in Cells)
			{
				// Half of each delta is spread over the columns or rows on both sides. A
				// widthDelta of 40 over 4 columns passes -5 for left and right. A cell whose
				// result would not be positive keeps its padding.
				var newPadding = cell.Padding.Shift(-widthDelta / 2d / ColumnsCount, -heightDelta / 2d / RowsCount, -widthDelta / 2d / ColumnsCount, -heightDelta / 2d / RowsCount);
				if (!newPadding.IsPositive())
					continue;

				cell.Padding = newPadding;
			}
		}

		public void OnWidthChanged(double widthDelta, Directions draggingSide)
		{
			foreach (var cell in Cells)
			{
				// Only the dragged side changes, using the same per-column share.
				var newPadding = cell.Padding.Shift(draggingSide == Directions.Left ? -widthDelta / 2d / ColumnsCount : 0, 0, draggingSide == Directions.Right ? -widthDelta / 2d / ColumnsCount : 0, 0);
				if (!newPadding.IsPositive())
					continue;

				cell.Padding = newPadding;
			}
		}

		public void OnHeightChanged(double heightDelta, Directions draggingSide)
		{
			foreach (var cell in Cells)
			{
				var newPadding = cell.Padding.Shift(0, draggingSide == Directions.Top ? -heightDelta / 2d / RowsCount : 0, 0, draggingSide == Directions.Bottom ? -heightDelta / 2d / RowsCount : 0);
				if (!newPadding.IsPositive())
					continue;

				cell.Padding = newPadding;
			}
		}

		public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells)
		{
			// Min throws on an empty list. Among the cells in the top row, the one with the
			// highest column is returned.
			var top = cells.Min(cell => cell.Row);
			return cells.Where(cell => cell.Row == top).WithMaxValue(cell => cell.Column);
		}

		public StatsTableCellViewModel CreateNewCell(int column, int row)
		{
			return new StatsTableCellViewModel(this, new StatsTableCell(column, row, new TextCellContent()), UndoRedoManager, false);
		}

		public IEnumerable<StatsTableCellViewModel> GetWideCells()
		{
			return Cells.Where(cell => cell.IsWide());
		}

		public void SetColumnsCount(int count)
		{
			// The old count is captured before the change so the undo action can restore it.
			var backUpBuf = fmy;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(undoState => undoState.SetColumnsCount(backUpBuf)), this, "");
			
			ColumnsCount = count;
		}

		public void SetRowsCount(int count)
		{
			var backUpBuf = fmx;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(undoState => undoState.SetRowsCount(backUpBuf)), this, "");
			
			RowsCount = count;
		}

		public bool IsCellsDefault(int startColumn, int startRow, int endColumn, int endRow)
		{
			// An area with no cells counts as default, since All is true on an empty sequence.
			return this.Cells.Where(cell => cell.Row >= startRow && cell.Row <= endRow && cell.Column >= startColumn && cell.Column <= endColumn).All(o => o.IsDefault);
		}

		public StatsTableCellViewModel FocusCell(int column, int row)
		{
			var cell = GetCell(column, row);
			cell.IsFocused = true;
			return cell;
		}
	}
}
