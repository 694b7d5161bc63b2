using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How statistics are shown in the HUD: whether the value against the hero is shown next to
    /// a value (or in its place) once it has enough opportunities.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>
    {
        private static ConfigHudDataView _instance;

        [ProtoMember(1)] public bool ShowAutoVsHero = true;

        [ProtoMember(2)] public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(3)] public int MinOppsToSubstituteByAutoVsHero = 20;

        /// <summary>
        /// Shows the opportunities next to the values in the HUD (popups always may).
        /// </summary>
        [ProtoMember(4)] public bool ShowOpportunities = true;

        public static ConfigHudDataView I => _instance ?? (_instance = new ConfigHudDataView().Load());
    }
}
