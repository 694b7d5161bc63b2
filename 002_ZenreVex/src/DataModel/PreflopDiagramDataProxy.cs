using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a preflop chart by cell, the raises and the calls apart, for the situation
    /// the chart is drawn for.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();
        public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();

        public bool IsThreeBetOrMore;
        public int LimpCount;

        /// <summary>
        /// The actions the chart is drawn for (null for any).
        /// </summary>
        public bool[] Actions;

        /// <summary>
        /// The raise (or call) hands of a cell; an empty list for a cell without any.
        /// </summary>
        public List<int> GetHands(bool isRaise, byte cellIndex)
        {
            return (isRaise ? RaiseHands : CallHands).TryGetValue(cellIndex, out List<int> hands) ? hands : new List<int>();
        }
    }
}
