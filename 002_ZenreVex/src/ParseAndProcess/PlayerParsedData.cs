using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A seated player as the hand history shows him.
    /// </summary>
    public class PlayerParsedData
    {
        public string Nickname { get; set; }

        public int SeatNmb { get; set; }

        /// <summary>
        /// Stack at the start of the hand, before blinds and antes.
        /// </summary>
        public double Stacksize { get; set; }

        public bool IsHero { get; set; }

        public bool IsSittingOut { get; set; }

        /// <summary>
        /// Posted the hand's (first) small or big blind.
        /// </summary>
        public bool? PostedSmallBlind { get; set; }

        public bool? PostedBigBlind { get; set; }

        /// <summary>
        /// Posted a blind out of turn (entering the game or coming back); a small blind posted so
        /// is dead money.
        /// </summary>
        public bool PostedSmallBlindOutOfQueue { get; set; }

        public bool PostedBigBlindOutOfQueue { get; set; }

        /// <summary>
        /// Everything the player collected. Starts at 0 so that each collect line adds to it.
        /// </summary>
        public double? PotWonAtSd { get; set; } = 0;

        public double? ReturnedBet { get; set; }

        /// <summary>
        /// Net result the room writes (WPN only).
        /// </summary>
        public double? AmountWonInHand { get; set; }

        /// <summary>
        /// Hole cards when known.
        /// </summary>
        public List<Card> Cards { get; set; }

        public PlayerTournamentInfoParsed TournamentInfo { get; set; } = new PlayerTournamentInfoParsed();

        public override string ToString() => Nickname;
    }
}
