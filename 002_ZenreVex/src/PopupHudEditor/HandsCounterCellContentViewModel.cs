/*
 * Exposes a hands-counter cell to the editor as a bindable view model tied to one filter by id.
 * SetModel copies the filter id, alignments and font options in and looks up the filter's display
 * name, and GetModel writes those values back onto a given model. The clone, clone-and-replace and
 * edit actions pass the filter id to MultiEntityCellContentHelper. Only clone-and-replace points
 * this cell at the new copy.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>, IFilterContainer,
	    IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute,
	    IMultiEntityContainer<Filter>, IMultiEntityContainer, IHasTemplatableFontOptionsViewModel, IHasAlignment
    {
		private string _name;
		private VerticalAlignment _verticalAlignment;
		private HorizontalAlignment _horizontalAlignment;
		private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;

		public UndoRedoManager UndoRedoManager { get; set; }

		public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent)
			: base(model, false, parent)
		{
			// Must be assigned before SetModel, because SetModel passes UndoRedoManager into the
			// new font options view model.
			UndoRedoManager = undoRedoManager;
			SetModel(model);
		}

		public override void SetModel(HandsCounterCellContent model)
		{
			// The name comes from a live lookup, so a missing filter shows the text "not found"
			// while EntityId still keeps the unresolved id.
			Name = model.FilterId.GetFilter()?.Name ?? "not found";
			EntityId = model.FilterId;
			VerticalAlignment = model.VerticalAlignment;
			HorizontalAlignment = model.HorizontalAlignment;
			// A model without font options gets a new wrapper around the default font options.
			FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
				model.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
				x => new FontOptionsViewModel(x), UndoRedoManager);
		}

		public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
		{
			model.FilterId = FilterId;
			model.TemplatableFontOptions = FontOptions.GetModelOrNull();
			model.HorizontalAlignment = HorizontalAlignment;
			model.VerticalAlignment = VerticalAlignment;
			return model;
		}

		/// <summary>
		/// Alias of EntityId; setting either one does not refresh Name.
		/// </summary>
		public int FilterId
		{
			get { return EntityId; }
			set { EntityId = value; }
		}

		public object CloneExecute()
		{
			return new MultiEntityCellContentHelper<Filter>().CloneExecute(EntityId);
		}
		public object CloneAndReplaceExecute()
		{
			var cln = new MultiEntityCellContentHelper<Filter>().CloneExecute(EntityId);
			// A null clone means the filter was not found, so the cell keeps its current filter
			// and name.
			if (cln == null) return cln;
            EntityId = cln.Id;
            Name = cln.Name;
			return cln;
		}
		public void EditExecute()
		{
			new MultiEntityCellContentHelper<Filter>().EditExecute(EntityId);
		}
		public int EntityId { get; set; }

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged("Name");
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment; }
			set
			{
				_verticalAlignment = value;
				RaisePropertyChanged("VerticalAlignment");
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set
			{
				_horizontalAlignment = value;
				RaisePropertyChanged("HorizontalAlignment");
			}
		}

		public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
		{
			get { return _fontOptions; }
			set
			{
				_fontOptions = value;
				RaisePropertyChanged("FontOptions");
			}
		}

    }
}
