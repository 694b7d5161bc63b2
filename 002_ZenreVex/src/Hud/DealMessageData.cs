/*
 * Holds one parsed deal message: the street that was reached and any board cards newly shown on
 * it, linked to a game and a table window.
 */
using System.Collections.Generic;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Hud
{
    public class DealMessageData : IDynamicMessageData
    {
        public Streets Street;
        /// <summary>
        /// Starts empty and stays empty when the parser finds no usable card text.
        /// </summary>
        public List<Card> NewBoardCards = new List<Card>();

        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public nint TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public override string ToString()
        {
            return $"Deal, {GameNumber}, {TableHwnd}, {Street}:{NewBoardCards?.AggregateToStr(x => x.ToString())}";
        }
    }
}
