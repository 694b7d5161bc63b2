/*
 * Ties a stat page item to its preflop diagram, so resizing the item also resizes the diagram.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using Newtonsoft.Json;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
	{
		private readonly PreflopDiagramViewModel _diagramViewModel;
		private readonly UndoRedoManager _undoRedoManager;

		public PreflopDiagramPageItemViewModel(StatPageItem model, PreflopDiagramViewModel diagramViewModel, UndoRedoManager undoRedoManager, object parent = null)
			: base(model, diagramViewModel, undoRedoManager, parent)
		{
			_diagramViewModel = diagramViewModel;
			_undoRedoManager = undoRedoManager;
		}
		
		public override void Shift(DeltaSize delta)
		{
			base.Shift(delta);

			// The new width snaps to the nearest allowed diagram size. SetSize runs only when that
			// size's id changes, so drags that stay within one size leave the diagram as it is.
			var diagramSize = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);
			
			if (diagramSize.Id != _diagramViewModel.SizeId)
			{
				_diagramViewModel.SetSize(diagramSize);
			}
		}
	}
}
