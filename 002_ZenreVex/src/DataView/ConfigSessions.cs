using System;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What the sessions window shows, kept between runs: the player or alias chosen last, the
    /// date range and whether tournament sessions are shown.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        private static ConfigSessions _i;

        [ProtoMember(1)]
        public int LastSelectedAliasId;

        [ProtoMember(2)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(3)]
        public ReportDateRange DateRange = new ReportDateRange { AllTime = true };

        [ProtoMember(4, IsRequired = true)]
        public bool IsTourniesSessionsSelected;

        public static ConfigSessions I => _i ?? (_i = new ConfigSessions().Load());
    }
}
