using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// One game type of the settings list: the game type itself, the HUD and popup profiles used
    /// for it and the stats that tell a regular from a fish.
    /// </summary>
    public class GameTypeOptionViewModel : ViewModelBase<GameTypeOption>
    {
        private readonly bool notifyAnyPropertyChanged;

        private GameTypeViewModel gameType;
        private SelectableMultiEntityViewModel<HudProfile> hudProfile;
        private SelectableMultiEntityViewModel<PopupProfile> popupProfile;
        private BaseStatsRangeViewModel regStats;

        /// <summary>
        /// With notifyAnyPropertyChanged, an edit inside the game type, a profile or the reg
        /// stats is raised as a change of this item too, so the list sees every edit.
        /// </summary>
        public GameTypeOptionViewModel(GameTypeOption model, bool notifyAnyPropertyChanged = false, object parent = null)
            : base(model, false, parent)
        {
            this.notifyAnyPropertyChanged = notifyAnyPropertyChanged;
            SetModel(model);
        }

        public override void SetModel(GameTypeOption model)
        {
            GameType = new GameTypeViewModel(model.GameType ?? new GameType(), true, this);
            HudProfile = new SelectableMultiEntityViewModel<HudProfile>(model.HudProfile, true, this);
            PopupProfile = new SelectableMultiEntityViewModel<PopupProfile>(model.PopupProfile, true, this);
            RegStats = new BaseStatsRangeViewModel((model.FishRegOption ?? new FishRegOption()).RegStats, true, this);

            if (notifyAnyPropertyChanged)
            {
                GameType.PropertyChanged += OnChildPropertyChanged;
                HudProfile.PropertyChanged += OnChildPropertyChanged;
                PopupProfile.PropertyChanged += OnChildPropertyChanged;
                RegStats.PropertyChanged += OnChildPropertyChanged;
            }
        }

        /// <summary>
        /// A profile left unchosen keeps the id the option had.
        /// </summary>
        public override GameTypeOption GetModel(GameTypeOption model)
        {
            model.GameType = GameType.GetModel();
            model.HudProfileId = HudProfile.GetModel()?.Id ?? model.HudProfileId;
            model.PopupProfileId = PopupProfile.GetModel()?.Id ?? model.PopupProfileId;
            model.FishRegOption = model.FishRegOption ?? new FishRegOption();
            model.FishRegOption.RegStats = RegStats.GetModel();
            return model;
        }

        public GameTypeViewModel GameType
        {
            get { return gameType; }
            set
            {
                gameType = value;
                RaisePropertyChanged();
            }
        }

        public SelectableMultiEntityViewModel<HudProfile> HudProfile
        {
            get { return hudProfile; }
            set
            {
                hudProfile = value;
                RaisePropertyChanged();
            }
        }

        public SelectableMultiEntityViewModel<PopupProfile> PopupProfile
        {
            get { return popupProfile; }
            set
            {
                popupProfile = value;
                RaisePropertyChanged();
            }
        }

        public BaseStatsRangeViewModel RegStats
        {
            get { return regStats; }
            set
            {
                regStats = value;
                RaisePropertyChanged();
            }
        }

        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }
    }
}
