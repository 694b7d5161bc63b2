/*
 * Holds the bet sizing options of a filter as an editable list and writes them back into its
 * BetSizingOptions. Options change only through InsertOption and RemoveOption. Each of these
 * pushes the opposite call on the undo manager, if there is one, before changing the list and
 * raising IsDefault.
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
    /// Tab of the bet sizing options of a filter; adding and removing an option can be undone.
    /// </summary>
    public class BetSizingTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        private ObservableCollection<BetSizingOption> options;
        private bool isSelected;

        /// <summary>
        /// Starts with an empty handler, so Selected can be invoked without a null check.
        /// </summary>
        public event Action<BetSizingTabViewModel> Selected = x => { };

        public BetSizingTabViewModel(Filter model, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            RemoveOptionCommand = new RelayCommand<BetSizingOption>(RemoveOption);
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; set; }

        public override void SetModel(Filter model)
        {
            // A null list loads as an empty tab; the collection is a copy, so edits reach the
            // filter only through GetModel.
            Options = new ObservableCollection<BetSizingOption>(model.BetSizingOptions ?? Enumerable.Empty<BetSizingOption>());
        }

        public override Filter GetModel(Filter model)
        {
            model.BetSizingOptions = Options.ToList();
            return model;
        }

        public ObservableCollection<BetSizingOption> Options
        {
            get { return options; }
            set
            {
                options = value;
                RaisePropertyChanged();
            }
        }

        public RelayCommand<BetSizingOption> RemoveOptionCommand { get; }

        /// <summary>
        /// Computed from the count, so insert and remove raise its change by hand after each edit.
        /// </summary>
        public bool IsDefault => Options.Count == 0;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Selected fires only on a change to true.
                var isNewlySelected = isSelected != value && value;
                isSelected = value;
                if (isNewlySelected)
                    Selected(this);

                RaisePropertyChanged();
            }
        }

        public void AddOption(BetSizingOption option)
        {
            InsertOption(Options.Count, option);
        }

        public void InsertOption(int index, BetSizingOption option)
        {
            UndoRedoManager?.Push(new UndoRedoOperation<BetSizingTabViewModel>(x => x.RemoveOption(option)), this);
            Options.Insert(index, option);
            RaisePropertyChanged(nameof(IsDefault));
        }

        public void RemoveOption(BetSizingOption option)
        {
            // Uses the first match; an option not in the list returns with no undo step. Removing
            // the option at index 2 records InsertOption(2, option), which puts it back at the
            // same place.
            var index = Options.IndexOf(option);
            if (index == -1)
                return;

            UndoRedoManager?.Push(new UndoRedoOperation<BetSizingTabViewModel>(x => x.InsertOption(index, option)), this);
            Options.RemoveAt(index);
            RaisePropertyChanged(nameof(IsDefault));
        }
    }
}
