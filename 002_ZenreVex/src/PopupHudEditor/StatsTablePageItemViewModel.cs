/*
 * Moves and resizes a stats-table page item in the popup HUD editor, and spreads any size change
 * over the table's cells as padding. CanShift checks that every affected cell's padding would stay
 * positive. Shift records an undo step, moves Bounds, applies the padding change and rounds the
 * position. Cells holding a postflop diagram are skipped by both the check and the padding change.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTablePageItemViewModel : StatPageItemViewModel
	{
		private readonly StatsTableViewModel statsTable;

		//--------------------------------------------------

		private readonly UndoRedoManager undoRedoManager;
		private UndoTransaction undoTransaction;

		//--------------------------------------------------

		public StatsTablePageItemViewModel(StatPageItem model, StatsTableViewModel statsTable, UndoRedoManager undoRedoManager, object parent = null)
			: base(model, statsTable, undoRedoManager, parent)
		{
			this.statsTable = statsTable;
			this.undoRedoManager = undoRedoManager;
		}

		public override bool CanShift(DeltaSize delta)
		{
			// A pure move with no width or height change touches no padding, so it is always
			// allowed.
			if(global::Common.DoubleExtensions.IsAlmostZero(delta.Width, 0.00001)
				&& global::Common.DoubleExtensions.IsAlmostZero(delta.Height, 0.00001))
			{
				return true;
			}

			Thickness deltaPadding = GetDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);

			return statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel))
				.All(x => x.Padding.Shift(deltaPadding).IsPositive());
		}

		public override void Shift(DeltaSize delta)
		{
			// The undo step replays Shift with the negated delta, so X +5 and Width +10 are undone
			// by X -5 and Width -10.
			undoRedoManager.Push<StatsTablePageItemViewModel>(x => x.Shift(delta.GetMultiplied(-1)), this, "");

			Bounds.X += delta.X;
			Bounds.Y += delta.Y;

			if(!(global::Common.DoubleExtensions.IsAlmostZero(delta.Width, 0.00001)
				&& global::Common.DoubleExtensions.IsAlmostZero(delta.Height, 0.00001)))
			{
				Thickness deltaPadding = GetDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);
				statsTable.Cells
					.Where(x => !(x.Content is PostflopDiagramCellContentViewModel))
					.ForEach(x => x.Padding = x.Padding.Shift(deltaPadding));
				
				// A NaN width or height is left as NaN rather than having the delta added.
				if(!double.IsNaN(Bounds.Width))
				{
					Bounds.Width += delta.Width;
				}
				if(!double.IsNaN(Bounds.Height))
				{
					Bounds.Height += delta.Height;
				}
			}

			// Only the position is rounded to whole units; the size keeps any fractions.
			Bounds.X = Bounds.X.Rounded(0);
			Bounds.Y = Bounds.Y.Rounded(0);
		}

		/// <summary>
		/// The edge that grows depends on whether the item moved. With no X change, Width goes to
		/// the right padding; otherwise it goes to the left. Height goes to the bottom or top
		/// padding the same way. The total is then split per column or row, so Width +30 with X 0
		/// over 3 columns gives +10 right padding per cell.
		/// </summary>
		private Thickness GetDeltaPadding(DeltaSize delta, int columnsCount, int rowsCount)
		{
			Thickness deltaPadding = new Thickness();

			if(!global::Common.DoubleExtensions.IsAlmostZero(delta.Width, 0.00001))
			{
				if(global::Common.DoubleExtensions.IsAlmostZero(delta.X, 0.00001))
				{
					deltaPadding = deltaPadding.Shift(0, 0, delta.Width, 0);
				}
				else
				{
					deltaPadding = deltaPadding.Shift(delta.Width, 0, 0, 0);
				}
			}

			if(!global::Common.DoubleExtensions.IsAlmostZero(delta.Height, 0.00001))
			{
				if(global::Common.DoubleExtensions.IsAlmostZero(delta.Y, 0.00001))
				{
					deltaPadding = deltaPadding.Shift(0, 0, 0, delta.Height);
				}
				else
				{
					deltaPadding = deltaPadding.Shift(0, delta.Height, 0, 0);
				}
			}

			return deltaPadding.Divide(columnsCount, rowsCount, columnsCount, rowsCount);
		}
	}
}
