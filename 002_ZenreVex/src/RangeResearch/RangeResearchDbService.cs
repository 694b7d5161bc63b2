using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Keeps built range reports in the program's database, in the reports table: the header as
    /// base64 protobuf text, the data (found players and their statistics) as a large object.
    /// </summary>
    public class RangeResearchDbService : IRangeResearchDbService
    {
        /// <summary>
        /// Replaces a stored result of the same report.
        /// </summary>
        public void SaveReport(RangeReportResult result)
        {
            int reportId = result.Header.Report.Id;
            DeleteReport(reportId);
            var header = Convert.ToBase64String(ProtoHelper.SerializeToBytes(result.Header));
            var data = result.Data != null ? ProtoHelper.SerializeToBytes(result.Data) : null;
            "INSERT INTO reports (report_id, header, data) VALUES (@id, @header, CASE WHEN @data IS NULL THEN NULL ELSE lo_from_bytea(0, @data) END)"
                .ExecuteNonQuery(
                    new NpgsqlParameter("id", reportId),
                    new NpgsqlParameter("header", header),
                    new NpgsqlParameter("data", NpgsqlDbType.Bytea) { Value = (object)data ?? DBNull.Value });
        }

        /// <summary>
        /// The stored data, or null when the report has none. Data stored for another game type
        /// than gameTypeOptionId is rebuilt from the found players' statistics in that game type,
        /// the observer told of each player loaded.
        /// </summary>
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            var bytes = "SELECT lo_get(data) FROM reports WHERE report_id = @id AND data IS NOT NULL"
                .ExecuteQuery(r => (byte[])r[0], new NpgsqlParameter("id", reportId)).FirstOrDefault();
            if (bytes == null)
                return null;
            var data = ProtoHelper.Deserialize<RangeReportResultData>(bytes);
            if (data.FoundPlayers == null)
                data.FoundPlayers = new List<Poker.NicknameRoom>();

            var header = GetReportHeader(reportId);
            if (header?.Report == null || header.Report.GameTypeOptionId == gameTypeOptionId)
                return data;

            var source = Workflow.Get<IRangeReportPlayersSource>();
            var gameType = ConfigGameTypes.I.GetGameType(gameTypeOptionId);
            if (source == null || gameType == null)
                return data;
            var combined = new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData>() };
            foreach (var player in data.FoundPlayers)
            {
                var playerData = source.GetPlayerData(player, gameType);
                if (playerData?.FiltersData != null)
                    combined.AddData(playerData);
                observer?.OnPlayerDataLoaded();
            }
            data.Data = combined;
            return data;
        }

        public bool HasData(int reportId)
        {
            return Convert.ToInt64("SELECT count(*) FROM reports WHERE report_id = @id AND data IS NOT NULL"
                .ExecuteScalar(new NpgsqlParameter("id", reportId))) > 0;
        }

        /// <summary>
        /// Removes the row and its large object.
        /// </summary>
        public void DeleteReport(int reportId)
        {
            "SELECT lo_unlink(data) FROM reports WHERE report_id = @id AND data IS NOT NULL".ExecuteNonQuery(new NpgsqlParameter("id", reportId));
            "DELETE FROM reports WHERE report_id = @id".ExecuteNonQuery(new NpgsqlParameter("id", reportId));
        }

        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            var text = "SELECT header FROM reports WHERE report_id = @id"
                .ExecuteQuery(r => r.IsDBNull(0) ? null : r.GetString(0), new NpgsqlParameter("id", reportId)).FirstOrDefault();
            return string.IsNullOrEmpty(text) ? null : ProtoHelper.Deserialize<RangeReportResultHeader>(Convert.FromBase64String(text));
        }
    }
}
