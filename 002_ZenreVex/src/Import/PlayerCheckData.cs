using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// One player's results in a hand: for each filter id the hand is an opportunity of, the
    /// filter's verdict.
    /// </summary>
    public class PlayerCheckData
    {
        public NicknameRoom Player;

        public Dictionary<int, CheckFilterData> FilterDatas = new Dictionary<int, CheckFilterData>();
    }
}
