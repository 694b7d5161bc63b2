/*
 * Edits the action rows of one betting street for a StreetFilterOptions model. SetModel loads the
 * rows that are not default and appends an empty row at the end, and GetModel writes back only the
 * rows that are not default. Each insert or removal runs inside an UndoTransaction and pushes its
 * inverse onto the shared UndoRedoManager. Undoing an insert removes the row, and undoing a
 * removal puts it back at its old index. Every change to the collection recomputes which row is
 * flagged first in the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Common.UndoRedo.Zenmenia;
using Common;
using Common.Workflow;
using System.Collections.Specialized;
using System.Windows;

namespace ZenreVex.FilterEditor {
  public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions> {
    readonly UndoRedoManager undoRedo;

    Streets street;
    bool isPreflopStreet;
    StreetDetailsViewModel streetDetails;
    ObservableCollection<ActionRowViewModel> actionRows;
    RelayCommand<ActionRowViewModel> removeActionRowCommand;

    public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedo)
      : base(model, false, null) {
      this.undoRedo = undoRedo;
      Street = street;
      IsPreflopStreet = street == Streets.Preflop;
      ActionRows = new ObservableCollection<ActionRowViewModel>();
      ActionRows.CollectionChanged += ActionRows_CollectionChanged;
      RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(RemoveActionRow);
      SetModel(model);
    }

    public override void SetModel(StreetFilterOptions model) {
      // Missing street details are replaced by a fresh default StreetDetails, so the view always
      // has an object to bind to.
      StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), Street, true, null);

      // Loading passes pushUndo false, so building the view from the model leaves no undo entries.
      model.ActionRows.Where(x => !x.IsDefault()).ForEach(x => AddActionRow(new ActionRowViewModel(x, undoRedo, this), false));

      AddEmptyActionRow(false);
      UpdateIsFirstInList();
    }

    public override StreetFilterOptions GetModel(StreetFilterOptions model) {
      model.Street = Street;
      // Details left at their defaults are stored as null rather than as an empty object.
      model.StreetDetails = StreetDetails.IsDefault ? null : StreetDetails.GetModel();
      model.ActionRows = ActionRows.Where(x => !x.IsDefault).Select(x => x.GetModel()).ToList();

      return model;
    }

    public Streets Street {
      get => street;
      set => street = value;
    }

    public bool IsPreflopStreet {
      get => isPreflopStreet;
      set => isPreflopStreet = value;
    }

    public StreetDetailsViewModel StreetDetails {
      get {
        return streetDetails;
      }
      set => streetDetails = value;
    }

    public ObservableCollection<ActionRowViewModel> ActionRows {
      get {
        return actionRows;
      }
      set {
        actionRows = value;

        RaisePropertyChanged("ActionRows");
      }
    }

    public RelayCommand<ActionRowViewModel> RemoveActionRowCommand {
      get {
        return removeActionRowCommand;
      }
      set => removeActionRowCommand = value;
    }

    public void AddEmptyActionRow(bool pushUndo = true) {
      AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedo, this), pushUndo);
    }

    public void AddActionRow(ActionRowViewModel action, bool pushUndo = true) {
      InsertActionRow(ActionRows.Count, action, pushUndo);
    }

    public void InsertActionRow(int index, ActionRowViewModel action, bool pushUndo = true) {
      using (var transaction = new UndoTransaction(undoRedo, "InsertActionRow")) {
        if (pushUndo)
          undoRedo.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.RemoveActionRow(action)), this, "");

        ActionRows.Insert(index, action);
      }
    }

    public void RemoveActionRow(ActionRowViewModel action) {
      using (var transaction = new UndoTransaction(undoRedo, "RemoveActoinRow")) {
        int index;

        // The index is captured before removal so that undo reinserts at the same position. For
        // example, removing index 2 of four rows pushes an insert at 2 and then selects the row
        // that moved into index 2.
        index = ActionRows.IndexOf(action);

        if (index != -1) {
          undoRedo.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.InsertActionRow(index, action)), this, "");
          action.IsSelected = false;
          ActionRows.Remove(action);

          if (ActionRows.Count > index) {
            ActionRows[index].IsSelected = true;
          }
          else if(ActionRows.Count > 0) {
            ActionRows.Last().IsSelected = true;
          }

          action.Actions.ForEach(x => x.IsSelected = false);

          EventAggregator.GetEvent<ActionRowRemoved>().Publish(action);
        }
      }
    }

    public void OnChildRowItemsChanged(ActionRowViewModel actionRow) {
      var lastActionRow = ActionRows.Last();

      // Empty rows are dropped without undo entries, except the trailing row and the row being
      // edited.
      ActionRows.RemoveAll(x => x.IsActionsEmpty && lastActionRow != x && x != actionRow);

      // The edited row, if empty, goes through RemoveActionRow so that its removal can be undone.
      if (actionRow != null && actionRow.IsActionsEmpty)
        RemoveActionRow(actionRow);

      // Once the trailing row gains actions, a new empty row is appended so the user always has a
      // blank row to type into.
      if (!lastActionRow.IsActionsEmpty)
        AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedo, this), false);
    }

    public void UpdateIsFirstInList() {
      // Every flag is cleared first, so a row that moved away from the top loses it.
      ActionRows.ForEach(x => x.IsFirstInList = false);

      var firstActionRow = ActionRows.FirstOrDefault();
      if (firstActionRow != null)
        firstActionRow.IsFirstInList = true;
    }

    private void ActionRows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
      UpdateIsFirstInList();
    }
  }
}
