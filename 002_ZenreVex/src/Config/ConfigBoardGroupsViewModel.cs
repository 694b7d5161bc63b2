/*
 * Edits which filter groups apply on each street of the board: AvailableGroups lists every saved
 * FilterGroup, while FlopGroups, TurnGroups and RiverGroups hold the picked groups. SetModel turns
 * the config's stored group references into FilterGroup objects for the three lists, and GetModel
 * turns the lists back into ids in the config.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	public class ConfigBoardGroupsViewModel : ConfigViewModelBase<ConfigBoardGroups>
	{
		/// <summary>
		/// Shared source list for all three streets; it is filled once in the constructor and
		/// SetModel does not rebuild it.
		/// </summary>
		private AvailableFilterGroupsViewModel _availableGroups;
		private SelectedFilterGroupsViewModel _flopGroups;
		private SelectedFilterGroupsViewModel _turnGroups;
		private SelectedFilterGroupsViewModel _riverGroups;

		/// <summary>
		/// Every saved filter group is available to each street.
		/// </summary>
		public ConfigBoardGroupsViewModel()
		{
			AvailableGroups = new AvailableFilterGroupsViewModel(MultyEntityExtensions.GetEntities<FilterGroup>());
		}

		public override void SetModel(ConfigBoardGroups model)
		{
			// NotNull drops references that GetEntities returned as null. Each street gets its own
			// UndoRedoManager, so undo history in one list never touches the others.
			FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
			TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
			RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
		}

		public override ConfigBoardGroups GetModel(ConfigBoardGroups model)
		{
			// Only ids are stored. References dropped in SetModel are not in the lists, so saving
			// removes them from the config.
			model.FlopGroups = FlopGroups.GetModel().Select(x => x.Id).ToList();
			model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();
			model.RiverGroups = RiverGroups.GetModel().Select(x => x.Id).ToList();

			return model;
		}

		public AvailableFilterGroupsViewModel AvailableGroups
		{
			get { return _availableGroups; }
			set
			{
				_availableGroups = value;
				RaisePropertyChanged(nameof(AvailableGroups));
			}
		}

		public SelectedFilterGroupsViewModel FlopGroups
		{
			get { return _flopGroups; }
			set
			{
				_flopGroups = value;
				RaisePropertyChanged(nameof(FlopGroups));
			}
		}

		public SelectedFilterGroupsViewModel TurnGroups
		{
			get { return _turnGroups; }
			set
			{
				_turnGroups = value;
				RaisePropertyChanged(nameof(TurnGroups));
			}
		}

		public SelectedFilterGroupsViewModel RiverGroups
		{
			get { return _riverGroups; }
			set
			{
				_riverGroups = value;
				RaisePropertyChanged(nameof(RiverGroups));
			}
		}
	}
}
