using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One filled cell of a preflop chart: the hands raised and called with the cell's cards, and
    /// the chart's average fill of raise and call cells, by which the cell's colour is chosen.
    /// </summary>
    public class PreflopDiagramCellRenderData
    {
        /// <summary>
        /// Cell number, row * 13 + column.
        /// </summary>
        public readonly byte CellId;
        public readonly List<int> RaiseHands;
        public readonly List<int> CallHands;

        /// <summary>
        /// Both lists together, the hands the cell shows outside the double chart.
        /// </summary>
        public readonly List<int> AllHands;

        /// <summary>
        /// Average fill (hands per card combination) of the chart's call and raise cells.
        /// </summary>
        public readonly double CallPercent;
        public readonly double RaisePercent;
        public readonly bool IsRaise;
        public readonly NicknameRoom Player;

        /// <summary>
        /// A double chart draws raises and calls of a cell as two triangles.
        /// </summary>
        public readonly bool IsDouble;
        public readonly PreflopDiagramSize DiagramSize;
        public readonly ConfigPreflopDiagram Config;

        public PreflopDiagramCellRenderData(byte cellId, List<int> raiseHands, List<int> callHands, double callPercent,
            double raisePercent, bool isRaise, NicknameRoom player, bool isDouble, PreflopDiagramSize diagramSize)
            : this(cellId, raiseHands, callHands, callPercent, raisePercent, isRaise, player, isDouble, diagramSize, ConfigPreflopDiagram.I)
        {
        }

        public PreflopDiagramCellRenderData(byte cellId, List<int> raiseHands, List<int> callHands, double callPercent,
            double raisePercent, bool isRaise, NicknameRoom player, bool isDouble, PreflopDiagramSize diagramSize,
            ConfigPreflopDiagram config)
        {
            CellId = cellId;
            RaiseHands = raiseHands ?? new List<int>();
            CallHands = callHands ?? new List<int>();
            AllHands = RaiseHands.Concat(CallHands).ToList();
            CallPercent = callPercent;
            RaisePercent = raisePercent;
            IsRaise = isRaise;
            Player = player;
            IsDouble = isDouble;
            DiagramSize = diagramSize;
            Config = config;
        }

        public int Row => CellId / 13;

        public int Column => CellId % 13;

        /// <summary>
        /// Both raises and calls in one cell of a double chart.
        /// </summary>
        public bool IsSplit => IsDouble && RaiseHands.Count > 0 && CallHands.Count > 0;

        /// <summary>
        /// Colour of the cell's raises (or calls): the colour range holding the cell's fill in
        /// percent of the chart's average fill; 100 is an average cell.
        /// </summary>
        public string GetColor(bool raise)
        {
            List<int> hands = raise ? RaiseHands : CallHands;
            double average = raise ? RaisePercent : CallPercent;
            double fill = hands.Count / (double)PreflopDiagramHelper.GetCellWeight(CellId);
            double? value = average > 0 ? 100 * fill / average : (double?)null;
            return ColorRangesHelper.GetColor(raise ? Config.RaiseColorRanges : Config.CallColorRanges, value)
                   ?? (raise ? "Red" : "Pink");
        }
    }
}
