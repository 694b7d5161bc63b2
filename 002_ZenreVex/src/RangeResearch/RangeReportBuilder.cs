/*
 * Filters the source's players against a range report and sums the statistics of those that pass
 * into one GameTypeStatData, reporting each step to an optional observer. BuildReport makes two
 * passes. The first runs Hits on every player and keeps any statistics it had to read for the
 * expression. The second reads the rest for the found players and adds them all up. The builder
 * raises no saving events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Builds a range report: finds the players that match it (room, fish/reg, colour marker,
    /// base-stat ranges, expression), then adds up their statistics in the report's game type.
    /// </summary>
    public class RangeReportBuilder
    {
        private readonly IRangeReportBuildObserver _observer;
        private readonly IRangeReportPlayersSource _source;

        /// <summary>
        /// Without a source the one registered in Workflow is used.
        /// </summary>
        public RangeReportBuilder(IRangeReportBuildObserver observer, IRangeReportPlayersSource source = null)
        {
            _observer = observer;
            _source = source ?? Workflow.Get<IRangeReportPlayersSource>();
        }

        public Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            // The token also goes to StartNew, so a token already cancelled before the task starts
            // cancels the task instead of returning a partial result.
            return Task.Factory.StartNew(() => BuildReport(report, cancellationToken), cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// A cancelled build stops where it is and returns what it has found and loaded so far.
        /// </summary>
        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            // An unknown game type id falls back to the first configured game type.
            var gameType = ConfigGameTypes.I.GetGameType(report.GameTypeOptionId) ?? ConfigGameTypes.I.FirstGameType;
            var result = new RangeReportResultData { FoundPlayers = new List<NicknameRoom>() };
            // Statistics that Hits already read for an expression check, keyed by player, so the
            // loading pass does not read them again.
            var playersData = new Dictionary<NicknameRoom, GameTypeStatData>();

            _observer?.OnFindingPlayersStarted();
            foreach (var player in _source.GetPlayers())
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                result.PlayersProcessed++;
                if (Hits(report, gameType, player, playersData))
                {
                    result.FoundPlayers.Add(player);
                    _observer?.OnPlayerFound();
                }
                _observer?.OnFindingPlayerProcessed();
            }
            _observer?.OnFindingPlayersCompleted();

            _observer?.OnLoadingDataStarted();
            var data = new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData>() };
            foreach (var player in result.FoundPlayers)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                GameTypeStatData playerData;
                if (!playersData.TryGetValue(player, out playerData))
                    playerData = _source.GetPlayerData(player, gameType);
                // A player without statistics adds nothing but still counts as loaded, so the
                // observer's loaded count can reach its found count.
                if (playerData?.FiltersData != null)
                    data.AddData(playerData);
                _observer?.OnPlayersDataLoaded();
            }
            result.Data = data;
            _observer?.OnLoadingDataCompleted();

            return result;
        }

        /// <summary>
        /// Checks run cheapest first and each failed check returns at once. A player's full
        /// statistics are read only when the report has a non-blank expression.
        /// </summary>
        private bool Hits(RangeReport report, GameTypeOption gameType, NicknameRoom player, Dictionary<NicknameRoom, GameTypeStatData> playersData)
        {
            // A null room or Rooms.All accepts players of any room.
            if (report.Room.HasValue && report.Room.Value != Rooms.All && player.Room != report.Room.Value)
                return false;

            // Fish only or regs only; both or neither ticked takes everyone.
            if (report.IsFish != report.IsReg && _source.IsReg(player, gameType) != report.IsReg)
                return false;

            if (report.ColorMarkerId != Guid.Empty && _source.GetColorMarker(player)?.Id != report.ColorMarkerId)
                return false;

            var baseStats = _source.GetBaseStats(player);
            // A player without base stats is never found, even when the report sets no ranges. A
            // missing range is replaced by a default BaseStatsRange.
            if (baseStats == null || !(report.BaseStatsRange ?? new BaseStatsRange()).Hits(baseStats))
                return false;

            if (report.Expression != null && !string.IsNullOrWhiteSpace(report.Expression.Value))
            {
                var playerData = _source.GetPlayerData(player, gameType);
                if (playerData == null || !_source.HitsExpression(report.Expression, playerData))
                    return false;
                playersData[player] = playerData;
            }

            return true;
        }
    }
}
