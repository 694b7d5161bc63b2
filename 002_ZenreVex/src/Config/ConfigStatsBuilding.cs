/*
 * Holds the stats-building setting in one shared instance, loaded on the first read of I.
 * IsRequired makes protobuf-net write the flag even when it is false.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config.Binders;
using System;
using System.Xml.Serialization;
using Common.SmartInspectNS;
using Elicitation;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [Config]
    [AutoView]
    [ProtoContract]
    [ViewModel(typeof(ConfigStatsBuildingViewModel))]
    public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
    {
        private static ConfigStatsBuilding _I;

        [ProtoMember(1, IsRequired = true)]
        public bool AutoHeroIsFishOr1RegLeft;

        public static ConfigStatsBuilding I => _I ?? (_I = new ConfigStatsBuilding().Load());
    }
}
