/*
 * View model for one player alias. It copies the alias's players into an observable collection,
 * keeps a count and a display title in step with it, and writes the players back in GetModel.
 * Title is recomputed as name plus count whenever Name or PlayersCount changes, and a Name change
 * marks the alias dirty. Players can be added through a search dialog.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Common;
using System.ComponentModel;
using ZenreVex.Poker;
using System.Windows.Input;
using ZenreVex.Common.SearchDialog;
using System.Collections.Specialized;

namespace ZenreVex.Common
{
    public class PlayerAliasViewModel : MultiEntityViewModel<ZenreVex.Model.PlayerAlias>
    {
        public PlayerAliasViewModel(ZenreVex.Model.PlayerAlias model) : base(model)
        {
            // Sets the starting title. After that, the PropertyChanged handler keeps it current.
            Title = ToString();
            PropertyChanged += ViewModelBase_PropertyChanged;
        }

        public override void SetModel(ZenreVex.Model.PlayerAlias model)
        {
            base.SetModel(model);
            IsSettingModel = true;
            Players = model.Players.ToObservableCollection();
            PlayersCount = Players.Count();
            // Each loaded collection gets its own handler, so PlayersCount follows every add and
            // remove.
            Players.CollectionChanged += Players_CountChanged;
            IsSettingModel = false;
        }

        public override ZenreVex.Model.PlayerAlias GetModel(ZenreVex.Model.PlayerAlias model)
        {
            base.GetModel(model);
            // The model receives a new list copied from the observable collection, not the
            // collection itself.
            model.Players = Players.ToList();
            return model;
        }

        public ObservableCollection<NicknameRoom> Players
        {
            get { return _players; }
            set
            {
                _players = value;
                base.RaisePropertyChanged(nameof(Players));
            }
        }
        private ObservableCollection<NicknameRoom> _players;

        public int PlayersCount
        {
            get { return _playersCount; }
            set
            {
                _playersCount = value;
                base.RaisePropertyChanged(nameof(PlayersCount));
            }
        }
        private int _playersCount;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                base.RaisePropertyChanged(nameof(Title));
            }
        }
        private string _title;

        public bool IsNameInEditMode
        {
            get { return _isNameInEditMode; }
            set
            {
                _isNameInEditMode = value;
                base.RaisePropertyChanged(nameof(IsNameInEditMode));
            }
        }
        private bool _isNameInEditMode;

        public ICommand AddPlayerCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        var player = SearchPlayerService.ShowSearchPlayerDialog();
                        // Only a non-null result is added. The count and title then update through
                        // the collection handler.
                        if (player != null)
                            Players.Add(player.Value);
                    }
                );
            }
        }

        public override string ToString()
        {
            // For example, a name of "Team" with 3 players gives "Team (3)".
            return $"{Name} ({PlayersCount})";
        }

        private void ViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Adding a player runs Players_CountChanged, which sets PlayersCount. That raises
            // PropertyChanged here, and the title is rebuilt.
            if (e.PropertyName == nameof(PlayersCount) || e.PropertyName == nameof(Name))
            {
                Title = ToString();
            }

            if (e.PropertyName == nameof(Name))
            {
                // Dirty aliases are the ones the aliases list's Save writes back to the
                // repository.
                base.IsDirty = true;
            }
        }

        private void Players_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.IsDirty = true;
        }

        private void Players_CountChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PlayersCount = Players.Count;
        }
    }



}
