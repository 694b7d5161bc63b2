/*
 * Keeps the editable list of actions of one row and writes it back into an ActionRow model.
 * Actions enter and leave only through InsertAction and RemoveAction. Each of these records the
 * opposite call on the undo manager inside a transaction and publishes an event. Every change to
 * the list refreshes IsActionsEmpty and tells the parent street that the row's items changed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One row of actions on a street of the filter editor; the actions must happen in the row's
    /// order. The parent is the street view model that holds the row.
    /// </summary>
    public class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
    {
        /// <summary>
        /// May be null; then edits are still made, but no undo step is pushed.
        /// </summary>
        private readonly UndoRedoManager undoRedo;

        private ObservableCollection<ActionInFilterViewModel> actions;
        private bool isSelected;
        private bool isFirstInList;

        /// <summary>
        /// The base gets false, so the model is loaded here by SetModel, after the undo manager and
        /// the commands are assigned.
        /// </summary>
        public ActionRowViewModel(ActionRow model, UndoRedoManager undoRedo, object parent)
            : base(model, false, parent)
        {
            this.undoRedo = undoRedo;
            // Each command parameter becomes a fresh ActionInFilter with the type and player flag
            // its enum value maps to, appended at the end of the row.
            AddActionCommand = new RelayCommand<FilterActionTypes>(x => AddAction(new ActionInFilterViewModel(
                new ActionInFilter { Type = x.GetActionType(), IsPlayersAction = x.IsPlayersAction() }, true, this)));
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(RemoveAction);
            SetModel(model);
        }

        public override void SetModel(ActionRow model)
        {
            // A null action list loads as an empty row. Each call builds a new collection and
            // hooks the handler to that one.
            Actions = new ObservableCollection<ActionInFilterViewModel>(
                (model.Actions ?? new System.Collections.Generic.List<ActionInFilter>()).Select(x => new ActionInFilterViewModel(x, true, this)));
            Actions.CollectionChanged += Actions_CollectionChanged;
        }

        public override ActionRow GetModel(ActionRow model)
        {
            // The model's list is replaced by fresh models of the current actions, in row order.
            model.Actions = Actions.Select(x => x.GetModel()).ToList();
            return model;
        }

        public ObservableCollection<ActionInFilterViewModel> Actions
        {
            get { return actions; }
            set
            {
                actions = value;
                RaisePropertyChanged();
            }
        }

        public bool IsActionsEmpty => Actions.Count == 0;

        /// <summary>
        /// Appends a new action of the given type (the add button's choices).
        /// </summary>
        public RelayCommand<FilterActionTypes> AddActionCommand { get; }

        public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; }

        /// <summary>
        /// A row without actions is left out when the street is saved.
        /// </summary>
        public bool IsDefault => GetModel().IsDefault();

        public bool IsFirstInList
        {
            get { return isFirstInList; }
            set
            {
                isFirstInList = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The events go out only when the value really changes, while PropertyChanged is
                // raised on every set.
                var isChanged = isSelected != value;
                isSelected = value;
                RaisePropertyChanged();

                if (isChanged && value)
                    global::Common.Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
                if (isChanged && !value)
                    global::Common.Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }

        /// <summary>
        /// Appends an action to the row; undo removes the same instance.
        /// </summary>
        public void AddAction(ActionInFilterViewModel action)
        {
            InsertAction(Actions.Count, action);
        }

        public void InsertAction(int index, ActionInFilterViewModel action)
        {
            using (new UndoTransaction(undoRedo, "InsertAction"))
            {
                // The undo step removes this very instance, which RemoveAction finds again by
                // IndexOf.
                undoRedo?.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.RemoveAction(action)), this, "");
                action.Parent = this;
                Actions.Insert(index, action);
                global::Common.Workflow.EventAggregator.GetEvent<ActionAdded>().Publish(action);
            }
        }

        /// <summary>
        /// Removes an action; undo puts it back at the index it had.
        /// </summary>
        public void RemoveAction(ActionInFilterViewModel action)
        {
            // An action not in the row returns without touching the undo history. The index is
            // taken before removal: removing b from [a, b, c] records InsertAction(1, b), so undo
            // gives [a, b, c] again.
            var index = Actions.IndexOf(action);
            if (index == -1)
                return;

            using (new UndoTransaction(undoRedo, "RemoveAction"))
            {
                undoRedo?.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.InsertAction(index, action)), this, "");
                // Deselected before it leaves the list, so no removed action stays selected.
                action.IsSelected = false;
                Actions.Remove(action);
                global::Common.Workflow.EventAggregator.GetEvent<ActionRemoved>().Publish(action);
            }
        }

        private void Actions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Undo and redo go through InsertAction and RemoveAction, so they reach this handler
            // too.
            RaisePropertyChanged(nameof(IsActionsEmpty));
            (Parent as StreetFilterOptionsViewModel)?.OnChildRowItemsChanged(this);
        }
    }
}
