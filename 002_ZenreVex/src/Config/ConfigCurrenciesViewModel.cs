using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Editable copy of the currency rates to the dollar; GetModel writes them back to the model.
    /// </summary>
    public class ConfigCurrenciesViewModel : ConfigViewModelBase<ConfigCurrencies>
    {
        public ConfigCurrenciesViewModel(ConfigCurrencies model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public double EuroToUsdRatio { get; set; }

        public double PountToUsdRatio { get; set; }

        /// <summary>
        /// The page shows the rates set (also those Reset to default sets).
        /// </summary>
        public override void SetModel(ConfigCurrencies model)
        {
            EuroToUsdRatio = model.EuroToUsdRatio;
            PountToUsdRatio = model.PountToUsdRatio;
            RaisePropertyChanged(string.Empty);
        }

        public override ConfigCurrencies GetModel(ConfigCurrencies model)
        {
            model.EuroToUsdRatio = EuroToUsdRatio;
            model.PountToUsdRatio = PountToUsdRatio;
            return model;
        }
    }
}
