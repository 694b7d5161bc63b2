using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Dialog that finds one entity of type T by its name: the list shows the entities whose text
    /// contains the search text, best hits first; OK returns the selected one.
    /// </summary>
    public class SearchMultiEntityDialogViewModel<T> : ObservableObject, IDialogViewModel<T> where T : MultiEntity
    {
        private readonly List<MultiEntityViewModel<T>> all;
        private string searchText = string.Empty;
        private List<MultiEntityViewModel<T>> items;
        private MultiEntityViewModel<T> selectedItem;

        public event Action DialogSuccess = delegate { };

        public event Action DialogCanceled = delegate { };

        /// <summary>
        /// Entities hidden in the editor (of locked packs) are offered only when
        /// showHiddenInEditor is true.
        /// </summary>
        public SearchMultiEntityDialogViewModel(string watermark, bool showHiddenInEditor)
            : this(watermark, MultyEntityExtensions.GetEntities<T>().Where(x => showHiddenInEditor || !x.IsHiddenInEditor))
        {
        }

        public SearchMultiEntityDialogViewModel(string watermark, IEnumerable<T> entities)
        {
            Watermark = watermark;
            all = entities.Select(x => new MultiEntityViewModel<T>(x)).ToList();
            OkCommand = new RelayCommand(Ok, () => SelectedItem != null);
            CancelCommand = new RelayCommand(() => DialogCanceled());
            Search();
        }

        public string Watermark { get; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value ?? string.Empty;
                RaisePropertyChanged();
                Search();
            }
        }

        public List<MultiEntityViewModel<T>> Items
        {
            get { return items; }
            private set
            {
                items = value;
                RaisePropertyChanged();
            }
        }

        public MultiEntityViewModel<T> SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged();
            }
        }

        public T DialogResult { get; private set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Case does not matter; a name that starts with the text comes before one that only
        /// contains it. The first hit is selected, so Enter takes it.
        /// </summary>
        private void Search()
        {
            var text = searchText.Trim();
            foreach (var item in all)
            {
                var itemText = item.SearchableText ?? string.Empty;
                var index = itemText.IndexOf(text, StringComparison.OrdinalIgnoreCase);
                item.HitsSearchCriteria = index >= 0;
                item.SearchPriority = index == 0 ? 0 : 1;
            }

            Items = all.Where(x => x.HitsSearchCriteria)
                       .OrderBy(x => x.SearchPriority)
                       .ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                       .ToList();
            SelectedItem = Items.FirstOrDefault();
        }

        private void Ok()
        {
            DialogResult = SelectedItem?.Model;
            DialogSuccess();
        }
    }
}
