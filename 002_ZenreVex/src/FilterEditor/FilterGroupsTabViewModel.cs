/*
 * Holds the board group and postflop group ids of a filter as two editable lists and writes them
 * back into the filter. AddGroup and RemoveGroup take the list to change as an argument, so both
 * lists share one pair of methods. Each pushes the opposite call on the undo manager, if there is
 * one. IsDefault is raised by hand after each edit, because it is computed from the two counts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Tab of the board groups and postflop groups a filter is split by (ids of FilterGroup
    /// entities); adding and removing a group can be undone.
    /// </summary>
    public class FilterGroupsTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        private ObservableCollection<int> boardGroupIds;
        private ObservableCollection<int> postflopGroupsIds;
        private bool isSelected;

        public event Action<FilterGroupsTabViewModel> Selected = x => { };

        public FilterGroupsTabViewModel(Filter model, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; set; }

        public override void SetModel(Filter model)
        {
            // Null lists load as empty; each collection is a copy, so the filter changes only
            // through GetModel.
            BoardGroupIds = new ObservableCollection<int>(model.BoardGroupIds ?? Enumerable.Empty<int>());
            PostflopGroupsIds = new ObservableCollection<int>(model.PostflopGroupsIds ?? Enumerable.Empty<int>());
        }

        public override Filter GetModel(Filter model)
        {
            model.BoardGroupIds = BoardGroupIds.ToList();
            model.PostflopGroupsIds = PostflopGroupsIds.ToList();
            return model;
        }

        public ObservableCollection<int> BoardGroupIds
        {
            get { return boardGroupIds; }
            set
            {
                boardGroupIds = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<int> PostflopGroupsIds
        {
            get { return postflopGroupsIds; }
            set
            {
                postflopGroupsIds = value;
                RaisePropertyChanged();
            }
        }

        public bool IsDefault => BoardGroupIds.Count == 0 && PostflopGroupsIds.Count == 0;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                var isNewlySelected = isSelected != value && value;
                isSelected = value;
                if (isNewlySelected)
                    Selected(this);

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Adds a group id once; a second add of the same id does nothing.
        /// </summary>
        public void AddGroup(ObservableCollection<int> ids, int groupId)
        {
            if (ids.Contains(groupId))
                return;

            // The undo step holds this very collection, so it removes the id from the list it was
            // added to.
            UndoRedoManager?.Push(new UndoRedoOperation<FilterGroupsTabViewModel>(x => x.RemoveGroup(ids, groupId)), this);
            ids.Add(groupId);
            RaisePropertyChanged(nameof(IsDefault));
        }

        public void RemoveGroup(ObservableCollection<int> ids, int groupId)
        {
            // Removal happens first; an id that was not there leaves no undo step. Undo adds the
            // id back at the end, so the order is not kept: removing 5 from [3, 5, 7] and undoing
            // gives [3, 7, 5].
            if (!ids.Remove(groupId))
                return;

            UndoRedoManager?.Push(new UndoRedoOperation<FilterGroupsTabViewModel>(x => x.AddGroup(ids, groupId)), this);
            RaisePropertyChanged(nameof(IsDefault));
        }
    }
}
