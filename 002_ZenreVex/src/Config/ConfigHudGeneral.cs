using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD settings: scaling, the gap around the table area, the gap between stats, locking
    /// the HUD in place and when it is hidden or updated.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        private static ConfigHudGeneral _instance;

        /// <summary>
        /// Lays the HUD out on a table of the base size and scales it to the real table.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] public bool EnableHudScaling = true;

        /// <summary>
        /// Room around the table's client area where HUD items may still be placed.
        /// </summary>
        [ProtoMember(2)] public double HudAreaGapX;

        [ProtoMember(3)] public double HudAreaGapY;

        /// <summary>
        /// Items of a locked HUD cannot be moved.
        /// </summary>
        [ProtoMember(4)] public bool IsHudLocked;

        /// <summary>
        /// Hides a player's HUD once the player folds.
        /// </summary>
        [ProtoMember(5)] public bool HideHudIfFolded;

        [ProtoMember(6)] public bool HideHudIfHeroFolded;

        [ProtoMember(7)] public bool UpdateHudOnlyOnHerosAction;

        /// <summary>
        /// Also shows HUDs for hands read from converted hand histories.
        /// </summary>
        [ProtoMember(8, IsRequired = true)] public bool EnableHudBasedOnConvertedHh = true;

        /// <summary>
        /// Uses GapBetweenStatsY instead of the stats' own spacing in the HUD.
        /// </summary>
        [ProtoMember(9)] public bool CustomGapBetweenStats;

        [ProtoMember(10)] public double GapBetweenStatsY;

        /// <summary>
        /// The port of this machine the side software sends its live hand messages to
        /// (DynamicMessagesReceiver).
        /// </summary>
        [ProtoMember(11)] public int SideSoftwarePort = 5310;

        public static ConfigHudGeneral I => _instance ?? (_instance = new ConfigHudGeneral().Load());
    }
}
