using System;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The main currency amounts are shown in, and the rates of the euro and the pound to the
    /// dollar, set by the user on the settings page.
    /// </summary>
    [ProtoContract]
    [Config]
    [AutoView]
    [ViewModel(typeof(ConfigCurrenciesViewModel))]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        public static DataView.AmountUnits MainUnits;

        private static ConfigCurrencies _I;

        [ProtoMember(1)]
        public double EuroToUsdRatio { get; set; }

        [ProtoMember(2)]
        public double PountToUsdRatio { get; set; }

        [ProtoMember(3)]
        public Poker.Currencies MainCurrency { get; set; } = Poker.Currencies.Dollar;

        /// <summary>
        /// The instance is loaded once on first access and cached for the life of the process.
        /// </summary>
        public static ConfigCurrencies I => _I ?? (_I = new ConfigCurrencies().Load());

        static ConfigCurrencies()
        {
            // MainUnits mirrors the current currency and is refreshed whenever a SingletonChanged
            // event for this config is published.
            MainUnits = I.MainCurrency.ToAmountUnits();
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigCurrencies>>().Subscribe(a => MainUnits = I.MainCurrency.ToAmountUnits());
        }
    }
}
