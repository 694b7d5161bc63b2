using Common;
using Common.SmartInspectNS;
using ZenreVex.Common;
using ZenreVex.Config.Binders;
using System;
using System.Windows;
using Elicitation;
using NHotkey;
using NHotkey.Wpf;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigBetaSerial : SingleFileObject<ConfigBetaSerial>
    {
        private static ConfigBetaSerial _I;

        [ProtoMember(1)]
        public string BetaSerial { get; set; }

        /// <summary>
        /// The serial is read from its file on first access; later reads reuse the cached instance.
        /// </summary>
        public static ConfigBetaSerial I => _I ?? (_I = new ConfigBetaSerial().Load());
    }
}
