using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Lets the user show a table's HUD with another profile, or as another game type: the game
    /// types of ConfigGameTypes and the profiles of the repository of T to pick from. A pick is
    /// passed to the observer, which saves it and redraws the HUD.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly ISwitchProfileDialogObserver _observer;
        private GameTypeOption _selectedGameType;
        private int _selectedProfileId;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            _observer = observer;
            _selectedGameType = gameType;
            _selectedProfileId = profileId;
            SelectGameTypeCommand = new RelayCommand<GameTypeOption>(SelectGameType, x => x != null);
            SelectProfileCommand = new RelayCommand<T>(SelectProfile, x => x != null && _selectedGameType != null);
        }

        public List<GameTypeOption> GameTypes => ConfigGameTypes.I.GameTypes.ToList();

        public List<T> Profiles => Workflow.Get<Repository<T>>()?.ListObjects.ToList() ?? new List<T>();

        public GameTypeOption SelectedGameType
        {
            get { return _selectedGameType; }
            private set
            {
                _selectedGameType = value;
                RaisePropertyChanged(nameof(SelectedGameType));
            }
        }

        public int SelectedProfileId
        {
            get { return _selectedProfileId; }
            private set
            {
                _selectedProfileId = value;
                RaisePropertyChanged(nameof(SelectedProfileId));
            }
        }

        public ICommand SelectGameTypeCommand { get; }

        public ICommand SelectProfileCommand { get; }

        /// <summary>
        /// The HUD is then drawn with the profile set for that game type.
        /// </summary>
        private void SelectGameType(GameTypeOption gameType)
        {
            SelectedGameType = gameType;
            SelectedProfileId = typeof(T) == typeof(PopupProfile) ? gameType.PopupProfileId : gameType.HudProfileId;
            _observer?.OnGameTypeSwitched(gameType, SelectedProfileId);
        }

        private void SelectProfile(T profile)
        {
            SelectedProfileId = profile.Id;
            _observer?.OnProfileSwitched(SelectedGameType, profile.Id);
        }
    }
}
