using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How statistic values are shown in HUDs and popups: rounding, the opportunities count and
    /// the faded look of values with a small sample.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        private static ConfigDataViewGeneral _instance;

        /// <summary>
        /// Shows "99" for a value of 100 %, so a full column stays two digits wide.
        /// </summary>
        [ProtoMember(1)] public bool Display99InsteadOf100 = true;

        /// <summary>
        /// Values up to this one are shown with one decimal, larger ones rounded to whole numbers.
        /// </summary>
        [ProtoMember(2)] public double MaxValueToDisplayOneDecimal = 10;

        /// <summary>
        /// Values with fewer opportunities than MaxOppsToEnableStatOpacity are drawn at this
        /// opacity.
        /// </summary>
        [ProtoMember(3)] public double StatOpacityInCaseOfSmallSample = 0.5;

        [ProtoMember(4)] public int MaxOppsToEnableStatOpacity = 10;

        /// <summary>
        /// The opportunities count is shown next to values with at most this many opportunities.
        /// </summary>
        [ProtoMember(5)] public int MaxOppsToShowOpps = 100;

        [ProtoMember(6)] public bool IsOpportunitiesInScopes = true;

        [ProtoMember(7)] public double OppsFontSize = 9;

        /// <summary>
        /// A colour name or #ARGB string.
        /// </summary>
        [ProtoMember(8)] public string OppsForegroundBrush = "Gray";

        [ProtoMember(9)] public double BadgesSize = 16;

        public static ConfigDataViewGeneral I => _instance ?? (_instance = new ConfigDataViewGeneral().Load());
    }
}
