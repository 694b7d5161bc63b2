/*
 * Collects the fields and the player list that the parser builds for one game's start.
 */
using System.Collections.Generic;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Hand start with blinds, ante, seats and players.
    /// </summary>
    public class StartHandMessageData : IDynamicMessageData
    {
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public int TableSize;
        /// <summary>
        /// Filled only in caption mode, where the message carries it just before the player list.
        /// </summary>
        public string Heroname;
        /// <summary>
        /// Holds only the seats that parsed; empty seats and incomplete entries are left out.
        /// </summary>
        public List<PlayerMessageData> Players = new List<PlayerMessageData>();

        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public nint TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public override string ToString()
        {
            // Prints the big blind before the small blind, adds the ante only when it is positive,
            // then lists one player per line.
            return $"StartHand, {GameNumber}, {TableHwnd}, {BBAmount}/{SBAmount}{(Ante > 0 ? " ante " + Ante : null)}, {TableSize}max, {Heroname}\n{Players.AggregateToStr(x => x.ToString(), "\n")}";
        }
    }
}
