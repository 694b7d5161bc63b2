/*
 * Holds the filter chosen for an IFilterContainer model, both as a Filter object and as its id.
 * SetModel loads the id from the model and GetModel writes it back. A dropped Filter replaces the
 * selection, and a saved-filter event swaps in the newer object.
 */
using Common;
using Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Newtonsoft.Json;

namespace ZenreVex.PopupHudEditor
{
	public class FilterContainerViewModel<T> : ViewModelBase<T>, IDropReceiver<Filter>, IFilterContainer where T : IFilterContainer
	{
		private readonly UndoRedoManager _undoRedoManager;
		
		private Filter _filter;
		
		protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent)
			: base(model, true, parent)
		{
			_undoRedoManager = undoRedoManager;

			EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(OnFilterSaved);
		}
		
		public Filter Filter
		{
			get => _filter;
			set
			{
				_filter = value;
				RaisePropertyChanged(nameof(Filter));
			}
		}

		public int FilterId
		{
			// With no filter the id reads as 0, and GetModel stores that 0 in the model.
			get => Filter?.Id ?? 0;
			set
			{
				Filter = value.GetFilter();
				RaisePropertyChanged(nameof(FilterId));
			}
		}

		public override void SetModel(T model)
		{
			FilterId = model.FilterId;
		}

		public override T GetModel(T model)
		{
			int filterId = Filter?.Id ?? 0;
			
			model.FilterId = filterId;
			return model;
		}

		public bool OnDragOver(Filter obj) => true;

		public void Receive(Filter filter)
		{
			FilterId = filter.Id;
		}

		private void OnFilterSaved(Filter savedFilter)
		{
			// Only a save with the selected id replaces the held object; saves of other filters
			// leave the selection alone.
			if (savedFilter.Id == FilterId)
				Filter = savedFilter;
		}
	}
}
