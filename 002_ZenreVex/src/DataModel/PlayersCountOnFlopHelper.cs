using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public static class PlayersCountOnFlopHelper
    {
        /// <summary>
        /// The class of the number of players who saw the flop: None below two (no flop was
        /// played), then Two, Three and FourOrMore.
        /// </summary>
        public static PlayersCountOnFlop ToPlayersCountOnFlop(int playersCount)
        {
            if (playersCount < 2)
                return PlayersCountOnFlop.None;
            if (playersCount == 2)
                return PlayersCountOnFlop.Two;
            if (playersCount == 3)
                return PlayersCountOnFlop.Three;
            return PlayersCountOnFlop.FourOrMore;
        }
    }
}
