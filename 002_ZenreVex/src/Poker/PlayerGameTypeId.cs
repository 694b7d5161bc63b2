/*
 * Pairs a player's NicknameRoom with a game type id; struct equality compares both fields.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    public struct PlayerGameTypeId
    {
        public NicknameRoom Player;
        public int GameTypeId;
    }
}
