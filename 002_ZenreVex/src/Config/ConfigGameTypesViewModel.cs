namespace ZenreVex.Config
{
    /// <summary>
    /// The game types' settings page: for each game type of ConfigGameTypes the HUD profile, the
    /// popup profile and the statistics of a regular player; GetModel writes the list back.
    /// </summary>
    public class ConfigGameTypesViewModel : ConfigViewModelBase<ConfigGameTypes>
    {
        private GameTypesListViewModel _gameTypes;

        public ConfigGameTypesViewModel(ConfigGameTypes model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigGameTypes model)
        {
            GameTypes = new GameTypesListViewModel(model.GameTypes);
        }

        public override ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            model.GameTypes = GameTypes.GetModel();
            return model;
        }

        public GameTypesListViewModel GameTypes
        {
            get { return _gameTypes; }
            set
            {
                _gameTypes = value;
                RaisePropertyChanged(nameof(GameTypes));
            }
        }
    }
}
