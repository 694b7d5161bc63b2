using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The players the database holds for a range report: each player of the players table with
    /// its base stats (read afresh for each build), its statistics from the stored player data,
    /// regular or fish by the program's IRegHelper and the colour marker the user set.
    /// </summary>
    public class RangeReportPlayersSource : IRangeReportPlayersSource
    {
        private PlayersBaseStatsRepository baseStats = new PlayersBaseStatsRepository();

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            baseStats = new PlayersBaseStatsRepository();
            baseStats.WaitLoadingPlayers();
            return baseStats.GetPlayers();
        }

        public BaseStats GetBaseStats(NicknameRoom player)
        {
            return baseStats.Get(player.Nickname, player.Room);
        }

        public bool IsReg(NicknameRoom player, GameTypeOption gameTypeOption)
        {
            return Workflow.Get<IRegHelper>().IsReg(player.Nickname, player.Room, gameTypeOption);
        }

        public ColorMarker GetColorMarker(NicknameRoom player)
        {
            return Workflow.Get<IColorMarkersProvider>()?.GetMarkerSetByUser(player);
        }

        public GameTypeStatData GetPlayerData(NicknameRoom player, GameTypeOption gameTypeOption)
        {
            return PsdCache.LoadFromDatabase(player)?.GetGameTypeDataFull(gameTypeOption.Id);
        }

        public bool HitsExpression(StatisticalExpression expression, GameTypeStatData playerData)
        {
            return ExpressionHelper.TryEvaluate(expression, playerData) is bool hits && hits;
        }
    }
}
