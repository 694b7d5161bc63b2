using System;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A badge that turned on or off for a player in a game type.
    /// </summary>
    public class PlayersBadgeEventArgs : EventArgs
    {
        public NicknameRoom Player { get; }
        public int BadgeId { get; }
        public GameTypeOption GameTypeOption { get; }

        public PlayersBadgeEventArgs(NicknameRoom player, int badgeId, GameTypeOption gameTypeOption)
        {
            Player = player;
            BadgeId = badgeId;
            GameTypeOption = gameTypeOption;
        }
    }
}
