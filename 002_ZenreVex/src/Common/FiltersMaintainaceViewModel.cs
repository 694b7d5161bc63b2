using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The saved filters (those of packs hidden from the editor left out) with the one selected; DeleteCommand deletes it (after the user agrees)
    /// and takes it off the list.
    /// </summary>
    public class FiltersMaintainaceViewModel : ObservableObject
    {
        private readonly FactoryWithDialogs<Filter> factory;
        private Filter selectedFilter;

        public FiltersMaintainaceViewModel()
        {
            var repository = Workflow.Get<Repository<Filter>>();
            factory = new FactoryWithDialogs<Filter>(repository);
            Filters = new ObservableCollection<Filter>(repository.ListObjects.Where(x => !x.IsHiddenInEditor));
            DeleteCommand = new RelayCommand(() =>
            {
                if (factory.DeleteWithDialog(SelectedFilter))
                    Filters.Remove(SelectedFilter);
            }, () => SelectedFilter != null);
        }

        public ObservableCollection<Filter> Filters { get; }

        public Filter SelectedFilter
        {
            get { return selectedFilter; }
            set
            {
                selectedFilter = value;
                RaisePropertyChanged(nameof(SelectedFilter));
            }
        }

        public ICommand DeleteCommand { get; }
    }
}
