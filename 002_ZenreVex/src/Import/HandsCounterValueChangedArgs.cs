/*
 * Payload of that event: a counter filter id, a player and the new hands count.
 */
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class HandsCounterValueChangedArgs
    {
        public int CounterFilterId;
        public NicknameRoom Player;
        public int NewHandsCount;
    }
}
