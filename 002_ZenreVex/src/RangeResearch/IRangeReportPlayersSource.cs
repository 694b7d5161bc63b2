using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// What a range report is built from: the players in the database, their base stats, fish/reg
    /// standing, colour markers and statistics for a game type.
    /// </summary>
    public interface IRangeReportPlayersSource
    {
        IEnumerable<NicknameRoom> GetPlayers();

        /// <summary>
        /// Null for a player without statistics.
        /// </summary>
        BaseStats GetBaseStats(NicknameRoom player);

        bool IsReg(NicknameRoom player, GameTypeOption gameTypeOption);

        /// <summary>
        /// The marker the user set on the player, or null.
        /// </summary>
        ColorMarker GetColorMarker(NicknameRoom player);

        /// <summary>
        /// The player's statistics in the game type, or null.
        /// </summary>
        GameTypeStatData GetPlayerData(NicknameRoom player, GameTypeOption gameTypeOption);

        /// <summary>
        /// Whether the player's statistics satisfy the (boolean) expression.
        /// </summary>
        bool HitsExpression(StatisticalExpression expression, GameTypeStatData playerData);
    }
}
