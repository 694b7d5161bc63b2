/*
 * Edits the per-street action part of a Filter. SetModel wraps the preflop, flop, turn and river
 * options in StreetFilterOptionsViewModel instances that share one undo manager, and GetModel
 * writes back only the streets that differ from their defaults, plus the OR flag. Aggregator
 * events for added or removed actions, removed rows and selected rows trigger a recompute of
 * IsDefault or clear a stale selection. OnSelectionInitiated keeps a single selected action, a
 * single selected row and the street that owns that row.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        /// <summary>
        /// This is the same manager instance that SetModel passes to each of the four street view
        /// models.
        /// </summary>
        private UndoRedoManager _undoRedoManager;
        public UndoRedoManager UndoRedoManager
        {
            get { return _undoRedoManager; }
            set { _undoRedoManager = value; }
        }

        /// <summary>
        /// The empty lambda keeps the event non-null even when nothing has subscribed.
        /// </summary>
        public event Action<FilterActionTabViewModel> Selected = x => { };

        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null)
            : base(model, false, parent)
        {
            // The manager is set before SetModel, which hands it to the four streets.
            UndoRedoManager = undoRedoManager;

            // ActionRemoved gets two handlers: one recomputes IsDefault and the other clears
            // SelectedAction if the removed action was the selected one.
            global::Common.Workflow.EventAggregator.GetEvent<ActionAdded>().Subscribe(OnActionAdded);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRemoved>().Subscribe(OnActionRemoved);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRemoved>().Subscribe(OnSelectedActionRemoved);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRowRemoved>().Subscribe(OnSelectedActionRowRemoved);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRowSelected>().Subscribe(OnActionSelected);

            // When setModel is false, the four street properties stay null until the caller runs
            // SetModel. Any member that reads them would throw before then.
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// While this flag is true, OnDetailsIsDefaultChanged does nothing. A rebuild therefore
        /// ends with one recompute over all four new streets instead of several partial ones.
        /// </summary>
        private bool _isModelSetting;

        public override void SetModel(Filter model)
        {
            _isModelSetting = true;

            // If the filter holds no options for a street, a new StreetFilterOptions is used, so
            // each street view model always has a model to wrap.
            PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(), Streets.Preflop, UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(), Streets.Flop, UndoRedoManager);
            TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(), Streets.Turn, UndoRedoManager);

            RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(), Streets.River, UndoRedoManager);

            // A change to any street's details flag recomputes the tab-wide IsDefault.
            PreflopOptions.StreetDetails.IsDefaultChanged += OnDetailsIsDefaultChanged;
            FlopOptions.StreetDetails.IsDefaultChanged += OnDetailsIsDefaultChanged;
            TurnOptions.StreetDetails.IsDefaultChanged += OnDetailsIsDefaultChanged;
            RiverOptions.StreetDetails.IsDefaultChanged += OnDetailsIsDefaultChanged;


            IsStreetsOr = model.IsStreetsOR;

            _isModelSetting = false;

            // This runs after the flag is cleared, so IsDefault reflects the newly loaded streets.
            OnDetailsIsDefaultChanged();
        }

        /// <summary>
        /// This fills the passed filter in place and returns that same instance.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            // The list is cleared first, so streets that are now default are dropped rather than
            // kept from a previous save. For example, if only the flop was edited, Streets ends
            // with one entry.
            model.Streets.Clear();

            var preflopOptions = PreflopOptions.GetModel();
            var flopOptions = FlopOptions.GetModel();
            var turnOptions = TurnOptions.GetModel();

            var riverOptions = RiverOptions.GetModel();

            // Streets are added in the order preflop, flop, turn, river, and each default street
            // is skipped.
            if (!preflopOptions.IsDefault())
                model.Streets.Add(preflopOptions);

            if (!flopOptions.IsDefault())
                model.Streets.Add(flopOptions);

            if (!turnOptions.IsDefault())
                model.Streets.Add(turnOptions);

            if (!riverOptions.IsDefault())
                model.Streets.Add(riverOptions);

            model.IsStreetsOR = IsStreetsOr;

            return model;
        }

        private void OnDetailsIsDefaultChanged()
        {
            if (_isModelSetting)
                return;

            // IsDefault is true only when no row on any street holds an action and every street's
            // details are default. A single action in one turn row makes it false.
            IsDefault = PreflopOptions.ActionRows.All(x => x.Actions.Count == 0) && PreflopOptions.StreetDetails.IsDefault &&
                        FlopOptions.ActionRows.All(x => x.Actions.Count == 0) && FlopOptions.StreetDetails.IsDefault &&
                        TurnOptions.ActionRows.All(x => x.Actions.Count == 0) && TurnOptions.StreetDetails.IsDefault &&
                        RiverOptions.ActionRows.All(x => x.Actions.Count == 0) && RiverOptions.StreetDetails.IsDefault;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selected fires only on a change from false to true, but the property change is
                // raised on every set.
                var changed = _isSelected != value;
                _isSelected = value;
                if (changed && value)
                    Selected?.Invoke(this);

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        private bool _isStreetsOr;
        public bool IsStreetsOr
        {
            get => _isStreetsOr;
            set
            {
                // The value is stored and announced without checking whether it changed.
                _isStreetsOr = value;
                RaisePropertyChanged(nameof(IsStreetsOr));
            }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                _isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        private StreetFilterOptionsViewModel _preflopOptions;
        public StreetFilterOptionsViewModel PreflopOptions
        {
            get { return _preflopOptions; }
            set
            {
                _preflopOptions = value;
                RaisePropertyChanged(nameof(PreflopOptions));
            }
        }

        private StreetFilterOptionsViewModel _flopOptions;
        public StreetFilterOptionsViewModel FlopOptions
        {
            get { return _flopOptions; }
            set
            {
                _flopOptions = value;
                RaisePropertyChanged(nameof(FlopOptions));
            }
        }

        private StreetFilterOptionsViewModel _turnOptions;
        public StreetFilterOptionsViewModel TurnOptions
        {
            get { return _turnOptions; }
            set
            {
                _turnOptions = value;
                RaisePropertyChanged(nameof(TurnOptions));
            }
        }

        private StreetFilterOptionsViewModel _riverOptions;
        public StreetFilterOptionsViewModel RiverOptions
        {
            get { return _riverOptions; }
            set
            {
                _riverOptions = value;
                RaisePropertyChanged(nameof(RiverOptions));
            }
        }

        private ActionInFilterViewModel _selectedAction;
        public ActionInFilterViewModel SelectedAction
        {
            get { return _selectedAction; }
            set
            {
                _selectedAction = value;

                RaisePropertyChanged(nameof(SelectedAction));
            }
        }

        private ActionRowViewModel _selectedActionRow;
        public ActionRowViewModel SelectedActionRow
        {
            get { return _selectedActionRow; }
            set
            {
                _selectedActionRow = value;

                RaisePropertyChanged(nameof(SelectedActionRow));
            }
        }

        private StreetFilterOptionsViewModel _selectedStreet;
        public StreetFilterOptionsViewModel SelectedStreet
        {
            get { return _selectedStreet; }
            set
            {
                _selectedStreet = value;

                RaisePropertyChanged(nameof(SelectedStreet));
            }
        }

        /// <summary>
        /// Selecting an action also selects the row that contains it, found by searching all four
        /// streets. Sources of any other type are ignored.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            if (args.Source is ActionInFilterViewModel)
            {
                SelectAction(args.Source as ActionInFilterViewModel);
                SelectActionRow(GetParentActionRow(args.Source as ActionInFilterViewModel));
                return;
            }

            if (args.Source is ActionRowViewModel)
            {
                SelectActionRow(args.Source as ActionRowViewModel);
                return;
            }
        }

        /// <summary>
        /// Selecting the action that is already selected does nothing. Otherwise the previous
        /// action is unflagged first, so this tab leaves at most one action flagged.
        /// </summary>
        public void SelectAction(ActionInFilterViewModel action)
        {
            if (action == SelectedAction)
                return;

            if (SelectedAction != null)
            {
                SelectedAction.IsSelected = false;
            }

            SelectedAction = action;
            // The action's flag is set only when it is clear, so a selection that starts from the
            // action does not set its flag a second time.
            if (!action.IsSelected)
            {
                action.IsSelected = true;
            }
        }

        /// <summary>
        /// This works like SelectAction for rows, and it also moves SelectedStreet to the row's
        /// parent, which the code casts to a street view model.
        /// </summary>
        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            if (actionRow == SelectedActionRow)
                return;

            if (SelectedActionRow != null)
                SelectedActionRow.IsSelected = false;

            SelectedActionRow = actionRow;
            if (!actionRow.IsSelected)
                actionRow.IsSelected = true;

            // SelectedStreet follows the selected row; selecting an action alone does not change
            // it.
            SelectedStreet = actionRow.Parent.Cast<StreetFilterOptionsViewModel>();
        }

        /// <summary>
        /// Streets are searched in order from preflop to river and the first row containing the
        /// action wins. The result is null when no street holds the action.
        /// </summary>
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            ActionRowViewModel actionRow;

            actionRow = PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null)
                return actionRow;

            actionRow = FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null)
                return actionRow;

            actionRow = TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null)
                return actionRow;

            actionRow = RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            return actionRow;
        }

        /// <summary>
        /// Streets are checked in the order preflop, turn, flop, river. The order only affects when
        /// the search stops, not the result.
        /// </summary>
        public bool Contains(ActionRowViewModel actionRow)
        {
            if (PreflopOptions.ActionRows.Contains(actionRow))
                return true;

            if (TurnOptions.ActionRows.Contains(actionRow))
                return true;

            if (FlopOptions.ActionRows.Contains(actionRow))
                return true;

            return RiverOptions.ActionRows.Contains(actionRow);
        }

        /// <summary>
        /// This is true when any row on any of the four streets contains the action.
        /// </summary>
        public bool Contains(ActionInFilterViewModel action)
        {
            if (PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                TurnOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                FlopOptions.ActionRows.Any(x => x.Actions.Contains(action)))
                return true;

            return RiverOptions.ActionRows.Any(x => x.Actions.Contains(action));
        }

        /// <summary>
        /// A row is selected only when it belongs to one of this tab's streets, so requests for
        /// rows elsewhere are ignored.
        /// </summary>
        private void OnActionRowShowingRequested(ActionRowViewModel actionRow)
        {
            if (Contains(actionRow))
                SelectActionRow(actionRow);
        }

        /// <summary>
        /// An action is selected only when one of this tab's rows holds it.
        /// </summary>
        private void OnActionShowingRequested(ActionInFilterViewModel action)
        {
            if (Contains(action))
                SelectAction(action);
        }

        /// <summary>
        /// Only the selected action reference is cleared; the selected row and street stay as they
        /// were.
        /// </summary>
        private void OnSelectedActionRemoved(ActionInFilterViewModel action)
        {
            if (SelectedAction == action)
                SelectedAction = null;
        }

        /// <summary>
        /// This clears the row reference only when the removed row is the current selection.
        /// </summary>
        private void OnSelectedActionRowRemoved(ActionRowViewModel actionRow)
        {
            if (SelectedActionRow == actionRow)
                SelectedActionRow = null;
        }

        /// <summary>
        /// Selecting a row, adding an action and removing an action all lead to the same IsDefault
        /// recompute.
        /// </summary>
        private void OnActionSelected(ActionRowViewModel actionRow)
        {
            OnDetailsIsDefaultChanged();
        }

        private void OnActionAdded(ActionInFilterViewModel obj)
        {
            OnDetailsIsDefaultChanged();
        }

        private void OnActionRemoved(ActionInFilterViewModel obj)
        {
            OnDetailsIsDefaultChanged();
        }
    }
}
