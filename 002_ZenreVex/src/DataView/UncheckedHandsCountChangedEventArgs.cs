/*
 * Event data giving a player and that player's unchecked hand count.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class UncheckedHandsCountChangedEventArgs : EventArgs
    {
        public int UncheckedHandsCount;
        public NicknameRoom Player;
    }
}
