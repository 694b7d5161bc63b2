using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A list of models shown as a collection of item view models. With an undo manager, adding,
    /// removing, moving and replacing items in Items can be undone.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase where TViewModel : ViewModelBase<TModel>
    {
        private readonly UndoRedoManager undoRedoManager;
        private readonly Func<TModel, TViewModel> createViewModel;

        public ObservableCollection<TViewModel> Items { get; }

        /// <summary>
        /// Item view models come from createViewModel, or when it is null from
        /// CreateViewModelInstance.
        /// </summary>
        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager, Func<TModel, TViewModel> createViewModel = null)
        {
            this.undoRedoManager = undoRedoManager;
            this.createViewModel = createViewModel;
            Items = new ObservableCollection<TViewModel>((model ?? new List<TModel>()).Select(CreateItem));
            Items.CollectionChanged += OnItemsChanged;
        }

        /// <summary>
        /// Makes the view model of one item; by default through the view model's constructor that
        /// takes the model.
        /// </summary>
        public virtual TViewModel CreateViewModelInstance(TModel model)
        {
            return (TViewModel)Activator.CreateInstance(typeof(TViewModel), model);
        }

        /// <summary>
        /// A new list with the model of each item, in the order of Items.
        /// </summary>
        public List<TModel> GetModel()
        {
            return Items.Select(x => x.GetModel()).ToList();
        }

        public override object GetModelBase()
        {
            return GetModel();
        }

        private TViewModel CreateItem(TModel model)
        {
            var item = createViewModel != null ? createViewModel(model) : CreateViewModelInstance(model);
            if (item.Parent == null)
            {
                item.Parent = this;
            }

            return item;
        }

        /// <summary>
        /// Pushes the change that reverts this one; undo makes it on Items, which pushes the
        /// change back as the redo step.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (undoRedoManager == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var added = (TViewModel)e.NewItems[0];
                    undoRedoManager.Push<ObservableCollection<TViewModel>>(x => x.Remove(added), Items, "Add item");
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removed = (TViewModel)e.OldItems[0];
                    int oldIndex = e.OldStartingIndex;
                    undoRedoManager.Push<ObservableCollection<TViewModel>>(x => x.Insert(oldIndex, removed), Items, "Remove item");
                    break;
                case NotifyCollectionChangedAction.Move:
                    int from = e.OldStartingIndex, to = e.NewStartingIndex;
                    undoRedoManager.Push<ObservableCollection<TViewModel>>(x => x.Move(to, from), Items, "Move item");
                    break;
                case NotifyCollectionChangedAction.Replace:
                    var previous = (TViewModel)e.OldItems[0];
                    int index = e.NewStartingIndex;
                    undoRedoManager.Push<ObservableCollection<TViewModel>>(x => x[index] = previous, Items, "Replace item");
                    break;
            }
        }
    }
}
