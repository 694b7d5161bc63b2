using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// A source of players (nickname and room): one player, a session's heroes, a selection.
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
