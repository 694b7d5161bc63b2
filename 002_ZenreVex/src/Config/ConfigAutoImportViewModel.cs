using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The poker clients' hand-history folders the automatic import watches: a folder is added
    /// through the folder dialog and removed from the list; GetModel writes the list back.
    /// </summary>
    public class ConfigAutoImportViewModel : ConfigViewModelBase<ConfigAutoImport>
    {
        private ObservableCollection<string> _handHistoryDirectories;

        public ConfigAutoImportViewModel(ConfigAutoImport model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            AddDirectoryCommand = new RelayCommand(AddDirectory);
            RemoveDirectoryCommand = new RelayCommand<string>(x => HandHistoryDirectories.Remove(x), x => x != null);
        }

        public override void SetModel(ConfigAutoImport model)
        {
            HandHistoryDirectories = new ObservableCollection<string>(model.HandHistoryDirectories);
        }

        public override ConfigAutoImport GetModel(ConfigAutoImport model)
        {
            model.HandHistoryDirectories = HandHistoryDirectories.ToList();
            return model;
        }

        public ObservableCollection<string> HandHistoryDirectories
        {
            get { return _handHistoryDirectories; }
            set
            {
                _handHistoryDirectories = value;
                RaisePropertyChanged(nameof(HandHistoryDirectories));
            }
        }

        public ICommand AddDirectoryCommand { get; }

        public ICommand RemoveDirectoryCommand { get; }

        /// <summary>
        /// A cancelled dialog or a folder already in the list adds nothing.
        /// </summary>
        private void AddDirectory()
        {
            string directory = Workflow.Get<IFileDialogs>().ChooseDirectory();
            if (directory != null && !HandHistoryDirectories.Contains(directory))
                HandHistoryDirectories.Add(directory);
        }
    }
}
