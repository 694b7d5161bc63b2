/*
 * Edits the player aliases held in a repository and writes the edits back in Save. The constructor
 * wraps each stored alias in a PlayerAliasViewModel, and the add and remove commands change the
 * observable list. Any add or remove sets a flag. With the flag set, Save adds, saves and
 * announces aliases the repository lacks, saves existing dirty ones, then deletes stored aliases
 * no longer listed. Without it, Save only writes aliases marked dirty.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Common;
using Common.Workflow;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public class ConfigPlayerAliasesViewModel : ObservableObject
	{
		/// <summary>
		/// Set by every CollectionChanged on Aliases and never reset here, so after the first add
		/// or remove each later Save takes the reconciling path.
		/// </summary>
		public bool IsAliasesColectionChanged = false;

		private Repository<ZenreVex.Model.PlayerAlias> _playerAliasRepository = new Repository<ZenreVex.Model.PlayerAlias>();

		/// <summary>
		/// Shows the stored aliases; adding or removing one makes Save reconcile the whole list.
		/// </summary>
		public ConfigPlayerAliasesViewModel()
		{
			Aliases = _playerAliasRepository.ListObjects.Select(x => new PlayerAliasViewModel(x)).ToObservableCollection();
			// Subscribed only after the collection is built from the repository, so the initial
			// load does not set the changed flag.
			Aliases.CollectionChanged += Aliases_CollectionChanged;
		}
		
		public ObservableCollection<PlayerAliasViewModel> Aliases
        {
            get { return _aliases; }
            set
            {
                _aliases = value;
                base.RaisePropertyChanged(nameof(Aliases));
            }
        }
        private ObservableCollection<PlayerAliasViewModel> _aliases;

        public PlayerAliasViewModel SelectedAlias
        {
            get { return _selectedAlias; }
            set
            {
                _selectedAlias = value;
                base.RaisePropertyChanged(nameof(SelectedAlias));
            }
        }
        private PlayerAliasViewModel _selectedAlias;

        public ICommand AddAliasCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ZenreVex.Model.PlayerAlias model = new Model.PlayerAlias()
                        {
                            Name = "new name",
                            Id = IdHelper.GenerateUniqueId()
                        };

                        // The new alias has a fresh id not yet in the repository, so Save adds it.
                        // It starts dirty and with its name open for editing.
                        Aliases.Add(new PlayerAliasViewModel(model) { IsNameInEditMode = true, IsDirty = true });
                    }
                );
            }
        }

        public RelayCommand<PlayerAliasViewModel> RemoveAliasCommand
        {
            get
            {
                return new RelayCommand<PlayerAliasViewModel>(
                    (a) =>
                    {
                        // The removal raises CollectionChanged, so the next Save deletes the
                        // stored copy whose id is no longer in the list.
                        Aliases.RemoveIfExists(a);
                    }
                );
            }
        }

        public void Save()
        {
            if (IsAliasesColectionChanged)
            {
                // The list is written first and stored entries are pruned afterwards. For example,
                // stored ids {1,2,3} and listed ids {1,3,7}: 7 is added, saved and published, and
                // 2 is deleted. The stale entries are copied with ToList before deleting, so the
                // repository is not changed while it is being enumerated.
                foreach (var alias in Aliases)
                {
                    // Whether the repository already holds the alias id decides between adding a
                    // new entry and saving an existing dirty one.
                    if (!_playerAliasRepository.Contains(alias.Model.Id))
                    {
                        Model.PlayerAlias model = alias.GetModel();
                        _playerAliasRepository.AddObject(model);
                        _playerAliasRepository.SaveObject(model);

                        // Only newly added aliases are announced. Updated ones are just saved.
                        EventAggregator.GetEvent<MultiEntityCreated<ZenreVex.Model.PlayerAlias>>().Publish(model);
                    }
                    else if (alias.IsDirty)
                    {
                        _playerAliasRepository.SaveObject(alias.GetModel());
                    }
                }
                (from alias in _playerAliasRepository.ListObjects
                 where (from a in Aliases where a.Model.Id == alias.Id select a).Count() ==0 
                 select alias).ToList().ForEach((a) => _playerAliasRepository.RemoveAndDeleteObject(a));
            }
            else
            {
                // No alias is added or deleted on this path. Only edits to aliases already stored
                // are persisted.
                Aliases.Where(e => e.IsDirty).ForEach(SaveAlias);
            }
        }   

        private void Aliases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsAliasesColectionChanged = true;
        }

        private void SaveAlias(PlayerAliasViewModel alias)
        {
            _playerAliasRepository.SaveObject(alias.GetModel());
        }
	}
}
