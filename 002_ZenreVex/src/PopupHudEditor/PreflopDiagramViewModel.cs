/*
 * View model for a preflop diagram's options that adds a size to the filter handling of its base
 * class. The size is kept as SizeId and its Edge length and is saved to PreflopDiagramOptions
 * along with the filter id. SetSize and the increment and decrement commands pick entries from
 * PreflopDiagramAllowedSizes. They also record the chosen id in ConfigPreflopDiagram as the last
 * created diagram size.
 */
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
	{
		private readonly UndoRedoManager _undoRedoManager;
		
		private int _sizeId;
		private double _edge;
		private ICommand _incrementSizeCommand;
		private ICommand _decrementSizeCommand;

		public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent = null)
			: base(model, undoRedoManager, parent)
		{
			_undoRedoManager = undoRedoManager;
			IncrementSizeCommand = new RelayCommand(IncrementSizeExecute);
			DecrementSizeCommand = new RelayCommand(DecrementSizeExecute);
		}

		public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
		{
			model.SizeId = SizeId;

			return base.GetModel(model);
		}

		public override void SetModel(PreflopDiagramOptions model)
		{
			SizeId = model.SizeId;
			// Edge is not stored in the options; it is looked up from the size id.
			Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;

			base.SetModel(model);
		}

		public int SizeId
		{
			get => _sizeId;
			set
			{
				_sizeId = value;
				RaisePropertyChanged(nameof(SizeId));
			}
		}

		public double Edge
		{
			get => _edge;
			set
			{
				_edge = value;
				RaisePropertyChanged(nameof(Edge));
			}
		}

		public ICommand IncrementSizeCommand
		{
			get => _incrementSizeCommand;
			set => _incrementSizeCommand = value;
		}

		public ICommand DecrementSizeCommand
		{
			get => _decrementSizeCommand;
			set => _decrementSizeCommand = value;
		}

		public void SetSize(PreflopDiagramSize size)
		{
			SizeId = size.Id;
			Edge = size.Edge;
			
			ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
		}
		
		/// <summary>
		/// Scans Sizes from the start and takes the first entry whose Edge is larger than the
		/// current one. If no entry is larger, nothing changes.
		/// </summary>
		public void IncrementSizeExecute()
		{
			foreach (var preflopDiagramSize in PreflopDiagramAllowedSizes.Sizes)
			{
				if (preflopDiagramSize.Edge > Edge)
				{
					SizeId = preflopDiagramSize.Id;
					Edge = preflopDiagramSize.Edge;
					
					ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = preflopDiagramSize.Id;
					break;
				}
			}
		}

		/// <summary>
		/// Scans Sizes from the end and takes the first entry whose Edge is smaller. When no entry
		/// is smaller, the size stays as it is.
		/// </summary>
		public void DecrementSizeExecute()
		{
			int index = PreflopDiagramAllowedSizes.Sizes.Count - 1;
			
			while (index >= 0)
			{
				var pds = PreflopDiagramAllowedSizes.Sizes[index];

				if (pds.Edge < Edge)
				{
					SizeId = pds.Id;
					Edge = pds.Edge;
					
					ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = pds.Id;
					return;
				}

				index--;
			}
		}
	}
}
