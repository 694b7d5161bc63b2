using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Settings of the popups opened on a statistic: whether the filter description is shown
    /// beside the popup, and how the hands of a postflop statistic are grouped in its hand list.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupsOnStats : SingleFileObject<ConfigPopupsOnStats>
    {
        private static ConfigPopupsOnStats _instance;

        [ProtoMember(1)] public bool IsDescriptionVisible = true;

        /// <summary>
        /// Below this many hands every hand is listed in its own group.
        /// </summary>
        [ProtoMember(2)] public int MinHandsCountToGroup = 10;

        /// <summary>
        /// Above this many hands the hands are not grouped at all.
        /// </summary>
        [ProtoMember(3)] public int MaxHandsCountToGroup = 1000;

        [ProtoMember(4)] public int HandsPerGroup = 5;

        public static ConfigPopupsOnStats I => _instance ?? (_instance = new ConfigPopupsOnStats().Load());
    }
}
