using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How statistics are shown in the popups: whether the value against the hero is shown next to
    /// a value (or in its place) once it has enough opportunities.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>
    {
        private static ConfigPopupDataView _instance;

        [ProtoMember(1)] public bool ShowAutoVsHero = true;

        [ProtoMember(2)] public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(3)] public int MinOppsToSubstituteByAutoVsHero = 20;

        public static ConfigPopupDataView I => _instance ?? (_instance = new ConfigPopupDataView().Load());
    }
}
