using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The filter groups chosen for one use, in order: AddCommand takes a group of the available
    /// list in (once), RemoveCommand gives it back.
    /// </summary>
    public class SelectedFilterGroupsViewModel : ListViewModel<FilterGroup, FilterGroupViewModel>
    {
        public SelectedFilterGroupsViewModel(List<FilterGroup> model, UndoRedoManager undoRedoManager, Func<FilterGroup, FilterGroupViewModel> createViewModel)
            : base(model, undoRedoManager, createViewModel)
        {
            AddCommand = new RelayCommand<FilterGroupViewModel>(x => Items.Add(createViewModel(x.Model)), x => x != null && Items.All(i => i.Model.Id != x.Model.Id));
            RemoveCommand = new RelayCommand<FilterGroupViewModel>(x => Items.Remove(x), x => x != null);
        }

        public RelayCommand<FilterGroupViewModel> AddCommand { get; }

        public RelayCommand<FilterGroupViewModel> RemoveCommand { get; }
    }
}
