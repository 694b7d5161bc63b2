using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		// Raised as LostFocusedCell, also for a cell being removed.
		private Action<StatsTableCellViewModel> fmq = delegate { };

		// Raised as CellsChanged after a cell is added or removed.
		private Action<StatsTableCellViewModel> fmu = delegate { };

		private readonly ObservableCollection<StatsTableCellViewModel> fmv = new ObservableCollection<StatsTableCellViewModel>();

		private int fmx;

		private int fmy;

		private StatsTableCellViewModel focusedCell;

		private double actualWidth;

		private double actualHeight;

		public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent = null)
			: base(model, false, parent)
		{
			UndoRedoManager = undoRedoManager;
			Cells = new ObservableCollection<StatsTableCellViewModel>();
			HighlightedCells = new List<StatsTableCellViewModel>();

			CopyCommand = new RelayCommand(() => CopyCells(SelectedCells.ToList()), () => SelectedCells.Any());
			CutCommand = new RelayCommand(() => CopyCells(SelectedCells.ToList(), true), () => SelectedCells.Any());
			PasteCommand = new RelayCommand(PasteExecute, () => FocusedCell != null && ZenreVex.Common.Buffer.HasData<CopyStatsTableCellsData>());
			ClearCommand = new RelayCommand(() => ClearCells(SelectedCells.ToList()), () => SelectedCells.Any());
			DeleteRowCommand = new RelayCommand(DeleteRowExecute, () => FocusedCell != null && RowsCount > 1);
			MassCloneCommand = new RelayCommand(MassCloneExecute, () => GetSelectedFilterIds().Any());

			SetModel(model);
		}

		public event Action<StatsTableCellViewModel> GotFocusedCell;

		public event Action<StatsTableCellViewModel> LostFocusedCell
		{
			add => fmq += value;
			remove => fmq -= value;
		}

		public event Action<StatsTableCellViewModel> CellsChanged
		{
			add => fmu += value;
			remove => fmu -= value;
		}

		public UndoRedoManager UndoRedoManager { get; }

		public ObservableCollection<StatsTableCellViewModel> Cells { get; }

		public ObservableCollection<StatsTableCellViewModel> SelectedCells => fmv;

		public List<StatsTableCellViewModel> HighlightedCells { get; }

		public ICommand CopyCommand { get; }

		public ICommand CutCommand { get; }

		public ICommand PasteCommand { get; }

		public ICommand ClearCommand { get; }

		public ICommand DeleteRowCommand { get; }

		public ICommand MassCloneCommand { get; }

		public int ColumnsCount
		{
			get { return fmy; }
			set
			{
				fmy = value;
				RaisePropertyChanged(nameof(ColumnsCount));
			}
		}

		public int RowsCount
		{
			get { return fmx; }
			set
			{
				fmx = value;
				RaisePropertyChanged(nameof(RowsCount));
			}
		}

		public StatsTableCellViewModel FocusedCell
		{
			get { return focusedCell; }
			set
			{
				focusedCell = value;
				RaisePropertyChanged(nameof(FocusedCell));
			}
		}

		[UndoRedoTestIgnore]
		public double ActualWidth
		{
			get { return actualWidth; }
			set
			{
				actualWidth = value;
				RaisePropertyChanged(nameof(ActualWidth));
			}
		}

		[UndoRedoTestIgnore]
		public double ActualHeight
		{
			get { return actualHeight; }
			set
			{
				actualHeight = value;
				RaisePropertyChanged(nameof(ActualHeight));
			}
		}

		/// <summary>
		/// Loads the cells; a place of the grid no cell covers gets an empty text cell, so a new
		/// table of only a size has a cell everywhere.
		/// </summary>
		public override void SetModel(StatsTable model)
		{
			base.SetModel(model);
			fmy = model.ColumnCount;
			fmx = model.RowCount;
			RaisePropertyChanged(nameof(ColumnsCount));
			RaisePropertyChanged(nameof(RowsCount));

			foreach (var cell in model.Cells)
			{
				AddCell(new StatsTableCellViewModel(this, cell, UndoRedoManager, false), false);
			}

			for (var row = 0; row < RowsCount; row++)
			{
				for (var column = 0; column < ColumnsCount; column++)
				{
					if (!Cells.Any(x => x.Intersects(column, row)))
					{
						AddCell(CreateNewCell(column, row), false);
					}
				}
			}
		}

		public override StatsTable GetModel(StatsTable model)
		{
			model.ColumnCount = ColumnsCount;
			model.RowCount = RowsCount;
			model.Cells = Cells.Select(x => x.GetModel()).ToList();
			return model;
		}

		/// <summary>
		/// The size a table of the given columns and rows takes before its cells are measured.
		/// </summary>
		public static Size GetEstimatedTableSize(int columns, int rows)
		{
			return new Size(columns * StatsTableCellViewModel.MinContentWidth, rows * StatsTableCellViewModel.MinContentHeight);
		}

		public IEnumerable<int> GetFilterIds()
		{
			return Cells.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId);
		}

		/// <summary>
		/// The ids of the filters shown in the selected cells.
		/// </summary>
		public IEnumerable<int> GetSelectedFilterIds()
		{
			return SelectedCells.Select(x => (x.Content as IFilterContainer)?.FilterId ?? x.GetFilterId()).Where(x => x != 0);
		}

		/// <summary>
		/// A table of the cells cloned for the dialog's filters; the display conditions are put on
		/// the page item holding the table.
		/// </summary>
		public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
		{
			var table = massCloneHelper.CloneCells(Cells.Select(x => x.GetModel()).ToList(), dialogResult, false);
			table.DisplayAsTableInHud = Model.DisplayAsTableInHud;
			return new StatsTableViewModel(table, UndoRedoManager, parent);
		}

		/// <summary>
		/// The arrow keys move the focus to the neighbouring cell.
		/// </summary>
		public bool OnKeyPressed(KeyEventArgs e)
		{
			if (FocusedCell == null || !e.Key.IsArrow())
			{
				return false;
			}

			var column = FocusedCell.Column;
			var row = FocusedCell.Row;
			switch (e.Key)
			{
				case Key.Left:
					column--;
					break;
				case Key.Right:
					column += FocusedCell.ColumnSpan;
					break;
				case Key.Up:
					row--;
					break;
				default:
					row += FocusedCell.RowSpan;
					break;
			}

			var cell = Cells.FirstOrDefault(x => x.Intersects(column, row));
			if (cell == null)
			{
				return false;
			}

			cell.IsFocused = true;
			return true;
		}

		public bool OnDragOver(PostflopDiagramDragInfo obj)
		{
			return obj != null;
		}

		/// <summary>
		/// A dropped postflop diagram takes the place of the cells it spans, from the highlighted
		/// cell (or the focused one, or the first); the table grows when it does not fit.
		/// </summary>
		public void Receive(PostflopDiagramDragInfo obj)
		{
			var target = HighlightedCells.FirstOrDefault() ?? FocusedCell ?? GetCell(0, 0);
			var column = target?.Column ?? 0;
			var row = target?.Row ?? 0;

			using (new UndoTransaction(UndoRedoManager, "Add postflop diagram"))
			{
				UnhighlightAllCells();
				while (column + obj.ColumnSpan > ColumnsCount)
				{
					AddColumn(ColumnsCount);
				}

				while (row + obj.RowSpan > RowsCount)
				{
					AddRow(RowsCount);
				}

				var cell = new StatsTableCellViewModel(this, new StatsTableCell(column, row, new PostflopDiagramCellContent { FilterId = obj.FilterId })
				{
					ColumnSpan = obj.ColumnSpan,
					RowSpan = obj.RowSpan,
				}, UndoRedoManager, false);
				Cells.Where(x => x.Floor.IntersectsWith(cell.Floor)).ToList().ForEach(RemoveCell);
				AddCell(cell);
			}
		}

		public void UnhighlightAllCells()
		{
			HighlightedCells.ToList().ForEach(x => x.IsHighLighted = false);
			HighlightedCells.Clear();
		}

		/// <summary>
		/// A selected cell shows the selection border only on the edges where the selection ends.
		/// </summary>
		public void UpdateSelectionBorders()
		{
			foreach (var cell in Cells)
			{
				if (cell.IsFocused)
				{
					continue;
				}

				if (!cell.IsSelected)
				{
					cell.SelectionBorderThickness = new Thickness(0);
					continue;
				}

				cell.SelectionBorderThickness = ThicknessHelper.Create(
					!IsSelectedAt(cell.Column - 1, cell.Row),
					!IsSelectedAt(cell.Column, cell.Row - 1),
					!IsSelectedAt(cell.Column + cell.ColumnSpan, cell.Row),
					!IsSelectedAt(cell.Column, cell.Row + cell.RowSpan));
			}
		}

		/// <summary>
		/// The marker of changed display options shows on the focused cell, or on the selected cell
		/// when it is the only one.
		/// </summary>
		public void UpdateDisplayOptionsMarkerOnSelection()
		{
			foreach (var cell in Cells)
			{
				cell.IsDisplayOptionsMarkerShown = (cell.IsFocused || cell.IsSelected && SelectedCells.Count == 1) && !cell.DisplayOptions.GetModel().IsDefault();
			}
		}

		/// <summary>
		/// Borders the selected cells with the border's edge value; an edge shared by two selected
		/// cells is drawn once, by the cell on its left or above.
		/// </summary>
		public void SetBorderToSelectedCells(BorderOptions customBorderOptions, Template<BorderOptions> template = null)
		{
			var edgeValue = (new Templatable<BorderOptions>(customBorderOptions, template).Value ?? new BorderOptions()).EdgeValue;
			foreach (var cell in SelectedCells.ToList())
			{
				var thickness = ThicknessHelper.Create(true, true,
					!IsSelectedAt(cell.Column + cell.ColumnSpan, cell.Row),
					!IsSelectedAt(cell.Column, cell.Row + cell.RowSpan)).Multiply(edgeValue);
				cell.SetBorder(thickness, customBorderOptions, template);
			}
		}

		/// <summary>
		/// True when the cells together fill a rectangle.
		/// </summary>
		public bool IsCellsMakeRectangle(List<StatsTableCellViewModel> cells)
		{
			if (cells.Count == 0)
			{
				return false;
			}

			var minColumn = cells.Min(x => x.Column);
			var minRow = cells.Min(x => x.Row);
			var maxColumn = cells.Max(x => x.Column + x.ColumnSpan);
			var maxRow = cells.Max(x => x.Row + x.RowSpan);
			return cells.Sum(x => x.ColumnSpan * x.RowSpan) == (maxColumn - minColumn) * (maxRow - minRow);
		}

		/// <summary>
		/// The width a column is drawn with: that of its widest cell of one column.
		/// </summary>
		public double GetColumnActualWidth(int column)
		{
			return Cells.Where(x => x.Column == column && x.ColumnSpan == 1).Select(x => x.ActualWidth).DefaultIfEmpty(0).Max();
		}

		public double GetColumnsActualWidth(int column, int columnSpan)
		{
			return Enumerable.Range(column, Math.Max(0, columnSpan)).Sum(GetColumnActualWidth);
		}

		public double GetRowActualHeight(int row)
		{
			return Cells.Where(x => x.Row == row && x.RowSpan == 1).Select(x => x.ActualHeight).DefaultIfEmpty(0).Max();
		}

		public double GetRowsActualHeight(int row, int rowSpan)
		{
			return Enumerable.Range(row, Math.Max(0, rowSpan)).Sum(GetRowActualHeight);
		}

		/// <summary>
		/// Where the cell is drawn in the table.
		/// </summary>
		public Rect GetCellBounds(StatsTableCellViewModel cell)
		{
			return new Rect(GetColumnsActualWidth(0, cell.Column), GetRowsActualHeight(0, cell.Row),
				GetColumnsActualWidth(cell.Column, cell.ColumnSpan), GetRowsActualHeight(cell.Row, cell.RowSpan));
		}

		public bool IsColumnIntersectsWith(int column, Rect area)
		{
			var left = GetColumnsActualWidth(0, column);
			return left < area.Right && left + GetColumnActualWidth(column) > area.Left;
		}

		public bool IsRowIntersectsWith(int row, Rect area)
		{
			var top = GetRowsActualHeight(0, row);
			return top < area.Bottom && top + GetRowActualHeight(row) > area.Top;
		}

		private bool IsSelectedAt(int column, int row)
		{
			return SelectedCells.Any(x => x.Intersects(column, row));
		}

		/// <summary>
		/// Pastes the buffered cells at the focused cell; cut cells are cleared in their table.
		/// </summary>
		private void PasteExecute()
		{
			var data = ZenreVex.Common.Buffer.GetData<CopyStatsTableCellsData>();
			using (new UndoTransaction(UndoRedoManager, "Paste"))
			{
				if (data.ToCut)
				{
					data.Source.ClearCells(data.Source.GetCells(data.Column, data.Row, data.Column + data.Cells.Max(x => x.Column), data.Row + data.Cells.Max(x => x.Row)).ToList());
					ZenreVex.Common.Buffer.SetData(null);
				}

				PasteCells(data.Cells);
			}
		}

		private void OnCellGotFocus(StatsTableCellViewModel cell)
		{
			FocusedCell = cell;
			GotFocusedCell?.Invoke(cell);
		}

		private void OnCellLostFocus(StatsTableCellViewModel cell)
		{
			if (FocusedCell == cell)
			{
				FocusedCell = null;
			}

			fmq(cell);
		}

		private void OnCellSelected(StatsTableCellViewModel cell)
		{
			if (cell.IsSelected)
			{
				SelectedCells.AddIfNotContains(cell);
			}
			else
			{
				SelectedCells.RemoveIfExists(cell);
			}
		}

		private void OnCellDisplayOptionsChanged(StatsTableCellViewModel cell)
		{
			IsDirty = true;
		}

		private void OnCellIsHighLightedChanged(StatsTableCellViewModel cell)
		{
			if (cell.IsHighLighted)
			{
				HighlightedCells.AddIfNotContains(cell);
			}
			else
			{
				HighlightedCells.RemoveIfExists(cell);
			}
		}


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

			var models = cells.Select(cell => cell.GetModel().CloneByProto()).ToList();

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
				// index of start+N.
				var endColumn = startColumn + maxColumn;
				var endRow = startRow + maxRow;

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
					AddRow(RowsCount);
				}

				while (endColumn + 1 > ColumnsCount)
				{
					AddColumn(ColumnsCount);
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
			using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
			{
				// DeleteColumn counts, shrinks spans and shifts for each column; the last column goes
				// first, so the indexes left still name their columns.
				indexes.SortBy(index => -index);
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
			using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
			{
				// DeleteRow counts, shrinks spans and shifts for each row; the last row goes first,
				// so the indexes left still name their rows.
				indexes.SortBy(index => -index);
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
