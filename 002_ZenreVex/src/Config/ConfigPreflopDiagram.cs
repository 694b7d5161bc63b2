using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Preflop chart settings: the colours of raise and call cells (by how full a cell is compared
    /// with the chart's average), the cell backgrounds, where the second (call) chart is drawn,
    /// and the size last chosen for a new chart in the editor.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigPreflopDiagramViewModel))]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        private static ConfigPreflopDiagram _instance;

        [ProtoMember(1)] public bool DoNotDisplaySecondDiagramAtAll;

        [ProtoMember(2)] public bool DisplaySecondDiagramSeparateInStatsPopup;

        [ProtoMember(3)] public bool DoNotDisplayDoubleDiagramInHUD;

        [ProtoMember(4)] public bool DoNotDisplaySecondDiagramInMainPopup;

        /// <summary>
        /// Colour of a raise cell by its fill in percent of the chart's average fill (100 is an
        /// average cell).
        /// </summary>
        [ProtoMember(5, OverwriteList = true)] public List<ColorRange> RaiseColorRanges = new List<ColorRange>
        {
            new ColorRange { Color = "#FFB03030", Range = new Range(0, 50) },
            new ColorRange { Color = "#FFD03030", Range = new Range(50, 150) },
            new ColorRange { Color = "Red", Range = new Range(150, double.PositiveInfinity) }
        };

        [ProtoMember(6, OverwriteList = true)] public List<ColorRange> CallColorRanges = new List<ColorRange>
        {
            new ColorRange { Color = "#FFB08890", Range = new Range(0, 50) },
            new ColorRange { Color = "#FFD0A0A8", Range = new Range(50, 150) },
            new ColorRange { Color = "Pink", Range = new Range(150, double.PositiveInfinity) }
        };

        /// <summary>
        /// Colours of the action profit values shown for preflop statistics.
        /// </summary>
        [ProtoMember(7, OverwriteList = true)] public List<ColorRange> ActionProfitRanges = new List<ColorRange>();

        [ProtoMember(8)] public string SuitBackground = "#FF3A3A3F";

        [ProtoMember(9)] public string OffsuitBackground = "#FF2D2D30";

        [ProtoMember(10)] public int LastCreatedDiagramSizeId = 1;

        public static ConfigPreflopDiagram I => _instance ?? (_instance = new ConfigPreflopDiagram().Load());
    }
}
