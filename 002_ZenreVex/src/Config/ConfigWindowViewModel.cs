using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: a page for each settings object marked [Config] that names its view
    /// model, the database switch and the filter maintenance. OK saves every page and closes.
    /// </summary>
    public class ConfigWindowViewModel : ObservableObject
    {
        public ConfigWindowViewModel()
            : this(typeof(ConfigAttribute).Assembly.GetTypes()
                .Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false))
                .Select(x => ConfigPageViewModel.Create(x)))
        {
            Database = new ConfigDatabaseViewModel();
            Maintainance = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
            Aliases = new ConfigPlayerAliasesViewModel();
        }

        public ConfigWindowViewModel(IEnumerable<ConfigPageViewModel> pages)
        {
            Pages = pages.OrderBy(x => x.Header).ToList();
            OkCommand = new RelayCommand(Save);
        }

        /// <summary>
        /// Raised once OK has saved the settings.
        /// </summary>
        public event Action Saved;

        public List<ConfigPageViewModel> Pages { get; }

        public ConfigDatabaseViewModel Database { get; }

        public ConfigMaintainanceViewModel Maintainance { get; }

        public ConfigPlayerAliasesViewModel Aliases { get; }

        public ICommand OkCommand { get; }

        public void Save()
        {
            Pages.ForEach(x => x.Save());
            Aliases?.Save();
            Saved?.Invoke();
        }
    }
}
