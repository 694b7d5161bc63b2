using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Search dialog over all entities of one type: typing narrows the list to the entities whose
    /// name contains the text (case ignored); OK returns the selected entity. Unless nothing may be
    /// returned, OK needs a selection.
    /// </summary>
    public class SearchMultiEntityDialogViewModel<T> : ObservableObject, IDialogViewModel<T> where T : MultiEntity
    {
        private readonly List<T> allEntities;
        private readonly bool canReturnNothing;
        private string searchText = string.Empty;
        private List<T> items;
        private T selectedItem;

        public SearchMultiEntityDialogViewModel(string watermark, bool canReturnNothing)
            : this(watermark, canReturnNothing, MultyEntityExtensions.GetEntities<T>())
        {
        }

        public SearchMultiEntityDialogViewModel(string watermark, bool canReturnNothing, IEnumerable<T> entities)
        {
            Watermark = watermark;
            this.canReturnNothing = canReturnNothing;
            allEntities = entities.OrderBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            items = allEntities;
            OkCommand = new RelayCommand(Ok, () => canReturnNothing || SelectedItem != null);
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogSuccess;
        public event Action DialogCanceled;

        public T DialogResult { get; private set; }

        public string Watermark { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value ?? string.Empty;
                RaisePropertyChanged(nameof(SearchText));
                Items = string.IsNullOrWhiteSpace(searchText)
                    ? allEntities
                    : allEntities.Where(x => (x.Name ?? string.Empty).IndexOf(searchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
                // The only match is selected, so Enter takes it.
                SelectedItem = Items.Count == 1 ? Items[0] : (Items.Contains(SelectedItem) ? SelectedItem : null);
            }
        }

        public List<T> Items
        {
            get { return items; }
            private set
            {
                items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public T SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        private void Ok()
        {
            if (SelectedItem == null && !canReturnNothing)
                return;
            DialogResult = SelectedItem;
            DialogSuccess?.Invoke();
        }
    }
}
