/*
 * Exposes the replayer settings of ConfigReplayer as change-notifying properties for a settings
 * view. SetModel fills the six properties from a model. GetModel writes the same six back onto the
 * given model and returns it, so the model changes only when GetModel runs.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigReplayerViewModel : ConfigViewModelBase<ConfigReplayer>
    {
        #region constructors
        public ConfigReplayerViewModel(ConfigReplayer model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }
        #endregion constructors

        #region copy data to model
        /// <summary>
        /// Copying order does not matter since each property is independent; only the
        /// PropertyChanged events fire in this sequence.
        /// </summary>
        public override void SetModel(ConfigReplayer model)
        {
            ShowOpponentsCards = model.ShowOpponentsCards;
            ShowBbsInsteadOfAmounts = model.ShowBbsInsteadOfAmounts;
            AutoPlayActionIntervalMs = model.AutoPlayActionIntervalMs;
            ShowHerosCards = model.ShowHerosCards;
            SynscronizeHUDWithRealGame = model.SynscronizeHUDWithRealGame;
            ReplayerAlwaysOnTop = model.ReplayerAlwaysOnTop;
        }

        /// <summary>
        /// The model passed in is changed in place and also returned, so callers may use either
        /// reference.
        /// </summary>
        public override ConfigReplayer GetModel(ConfigReplayer model)
        {
            model.ShowBbsInsteadOfAmounts = ShowBbsInsteadOfAmounts;
            model.AutoPlayActionIntervalMs = AutoPlayActionIntervalMs;
            model.ShowOpponentsCards = ShowOpponentsCards;
            model.ShowHerosCards = ShowHerosCards;
            model.SynscronizeHUDWithRealGame = SynscronizeHUDWithRealGame;
            model.ReplayerAlwaysOnTop = ReplayerAlwaysOnTop;
            return model;
        }
        #endregion copy data to model

        #region properties
        /// <summary>
        /// Every setter stores the value and raises PropertyChanged with the exact property name,
        /// even if the value is the same; the string must match the property name for bindings to
        /// update.
        /// </summary>
        private bool _showOpponentsCards = false;
        public bool ShowOpponentsCards
        {
            get { return _showOpponentsCards; }
            set
            {
                _showOpponentsCards = value;
                RaisePropertyChanged("ShowOpponentsCards");
            }
        }

        private bool _showHerosCards = false;
        public bool ShowHerosCards
        {
            get { return _showHerosCards; }
            set
            {
                _showHerosCards = value;
                RaisePropertyChanged("ShowHerosCards");
            }
        }

        private bool _showBbsInsteadOfAmounts = false;
        public bool ShowBbsInsteadOfAmounts
        {
            get { return _showBbsInsteadOfAmounts; }
            set
            {
                _showBbsInsteadOfAmounts = value;
                RaisePropertyChanged("ShowBbsInsteadOfAmounts");
            }
        }

        /// <summary>
        /// Unlike the boolean fields this has no explicit initializer, so it starts at 0 until
        /// SetModel runs; the millisecond value is taken as given, with no range check here.
        /// </summary>
        private int _autoPlayActionIntervalMs;
        public int AutoPlayActionIntervalMs
        {
            get { return _autoPlayActionIntervalMs; }
            set
            {
                _autoPlayActionIntervalMs = value;
                RaisePropertyChanged("AutoPlayActionIntervalMs");
            }
        }

        private bool _synscronizeHUDWithRealGame = false;
        public bool SynscronizeHUDWithRealGame
        {
            get { return _synscronizeHUDWithRealGame; }
            set
            {
                _synscronizeHUDWithRealGame = value;
                RaisePropertyChanged("SynscronizeHUDWithRealGame");
            }
        }

        /// <summary>
        /// Starts false by default like the other flags, though without an explicit initializer.
        /// </summary>
        private bool _replayerAlwaysOnTop;
        public bool ReplayerAlwaysOnTop
        {
            get { return _replayerAlwaysOnTop; }
            set
            {
                _replayerAlwaysOnTop = value;
                RaisePropertyChanged("ReplayerAlwaysOnTop");
            }
        }
        #endregion properties
    }
}
