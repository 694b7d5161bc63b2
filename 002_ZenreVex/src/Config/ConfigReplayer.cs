using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings: what is shown, the auto-play pace, the window width and the theme chosen
    /// for each room (by the theme's RootDir).
    /// </summary>
    [Config]
    [ViewModel(typeof(ConfigReplayerViewModel))]
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        private static ConfigReplayer _i;

        public static ConfigReplayer I => _i ?? (_i = new ConfigReplayer().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpponentsCards = true;

        [ProtoMember(2, IsRequired = true)]
        public bool ShowHerosCards = true;

        [ProtoMember(3, IsRequired = true)]
        public bool ShowBbsInsteadOfAmounts;

        [ProtoMember(4)]
        public int AutoPlayActionIntervalMs = 1000;

        [ProtoMember(5, IsRequired = true)]
        public bool SynscronizeHUDWithRealGame;

        [ProtoMember(6, IsRequired = true)]
        public bool ReplayerAlwaysOnTop;

        [ProtoMember(7)]
        public double ReplayerWidth = 835;

        [ProtoMember(8)]
        public Dictionary<Rooms, string> ReplayersForRooms = new Dictionary<Rooms, string>();
    }
}
