/*
 * Mirrors the one statistics-building switch for a settings page: SetModel copies it from a
 * ConfigStatsBuilding into the bindable property, and GetModel writes it back into the given
 * object and returns that same object.
 */
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Editable copy of the statistics building settings; GetModel writes it back to the model.
    /// </summary>
    public class ConfigStatsBuildingViewModel : ConfigViewModelBase<ConfigStatsBuilding>
    {
        private bool _autoHeroIsFishOr1RegLeft;

        public ConfigStatsBuildingViewModel(ConfigStatsBuilding model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigStatsBuilding model)
        {
            AutoHeroIsFishOr1RegLeft = model.AutoHeroIsFishOr1RegLeft;
        }

        public override ConfigStatsBuilding GetModel(ConfigStatsBuilding model)
        {
            model.AutoHeroIsFishOr1RegLeft = AutoHeroIsFishOr1RegLeft;
            return model;
        }

        public bool AutoHeroIsFishOr1RegLeft
        {
            get { return _autoHeroIsFishOr1RegLeft; }
            set
            {
                _autoHeroIsFishOr1RegLeft = value;
                // Raised on every set, even for an unchanged value, so a reset to defaults through
                // SetModel always refreshes the page.
                RaisePropertyChanged(nameof(AutoHeroIsFishOr1RegLeft));
            }
        }
    }
}
