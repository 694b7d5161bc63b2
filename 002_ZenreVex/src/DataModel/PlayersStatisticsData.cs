using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's statistics: per game type the counts of every filter (and, separately, the
    /// hero's counts against this player), winnings, tournament results and report data. A player's
    /// statistics may be stored in several parts; Add merges them. A partial item (PsdPartialCache)
    /// holds only what was built since its last flush: its "Full" data adds the stored parts.
    /// </summary>
    [ProtoContract]
    public class PlayersStatisticsData
    {
        [ProtoMember(1)]
        public Dictionary<int, GameTypeStatData> GameTypesData = new Dictionary<int, GameTypeStatData>();

        [ProtoMember(2)]
        public Dictionary<int, GameTypeStatData> HerosGameTypesData = new Dictionary<int, GameTypeStatData>();

        [ProtoMember(3)]
        public PlayerWinningsSummary WinnningsSummary = new PlayerWinningsSummary();

        [ProtoMember(4)]
        public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries { Summaries = new Dictionary<int, PlayerTournamentSummary>() };

        [ProtoMember(5)]
        public PlayerReportData ReportData;

        [ProtoMember(6)]
        public int TotalHandsCount;

        /// <summary>
        /// Not stored: the row the statistics belong to says whose they are.
        /// </summary>
        public NicknameRoom Player;

        public bool IsPartial;

        /// <summary>
        /// Changed by the automatic import and not written since.
        /// </summary>
        public bool IsChangedByAutoImport;

        private readonly object fullDataLock = new object();
        private PlayersStatisticsData storedData;
        private Dictionary<int, GameTypeStatData> fullGameTypesData;
        private Dictionary<int, GameTypeStatData> fullHerosGameTypesData;

        public PlayersStatisticsData()
        {
            ReportData = new PlayerReportData
            {
                CashDatas = new SortedSet<ReportHandData>(),
                TourneysDatas = new SortedSet<ReportHandData>(),
                LockObject = new object()
            };
        }

        [ProtoAfterDeserialization]
        private void OnDeserialized()
        {
            // Game types stored without any filter data come back without the dictionary.
            foreach (GameTypeStatData data in GameTypesData.Values.Concat(HerosGameTypesData.Values))
            {
                if (data.FiltersData == null)
                    data.FiltersData = new Dictionary<ushort, StatData>();
            }
            if (TournamentSummaries.Summaries == null)
                TournamentSummaries.Summaries = new Dictionary<int, PlayerTournamentSummary>();
        }

        #region Building

        public GameTypeStatData GetGameTypeDateOrCreate(int gameTypeId)
        {
            return GetOrCreate(GameTypesData, gameTypeId);
        }

        public GameTypeStatData GetHerosGameTypeDateOrCreate(int gameTypeId)
        {
            return GetOrCreate(HerosGameTypesData, gameTypeId);
        }

        public FilterStatData GetFilterStatDataOrCreate(int filterId, int gameTypeId)
        {
            return GetOrCreate(GetGameTypeDateOrCreate(gameTypeId), filterId);
        }

        public FilterStatData GetHerosFilterStatDataOrCreate(int filterId, int gameTypeId)
        {
            return GetOrCreate(GetHerosGameTypeDateOrCreate(gameTypeId), filterId);
        }

        public void UpdateFilterStat(FilterStatData stat, CheckFilterData checkData)
        {
            stat.StatData.Update(checkData);
        }

        /// <summary>
        /// Counts the filter result in the full data shown for a partial item too (the item's own
        /// data is counted by UpdateFilterStat). Full data not made yet is made with it later.
        /// </summary>
        public void UpdateCachedFilterStatData(int filterId, int gameTypeId, CheckFilterData checkData)
        {
            UpdateCached(() => fullGameTypesData, filterId, gameTypeId, checkData);
        }

        public void UpdateCachedHerosFilterStatData(int filterId, int gameTypeId, CheckFilterData checkData)
        {
            UpdateCached(() => fullHerosGameTypesData, filterId, gameTypeId, checkData);
        }

        public void IncrementCashWinData(PlayerStatisticsWinData winData)
        {
            WinnningsSummary.CashWinData.Add(winData);
        }

        public void Add(ReportHandData reportHandData)
        {
            ReportData.Add(reportHandData);
        }

        /// <summary>
        /// Adds another part of the statistics (of the same player, or of another one for an alias);
        /// the other part is left as it was.
        /// </summary>
        public PlayersStatisticsData Add(PlayersStatisticsData other)
        {
            if (other == null)
                return this;

            AddGameTypes(GameTypesData, other.GameTypesData);
            AddGameTypes(HerosGameTypesData, other.HerosGameTypesData);
            WinnningsSummary.CashWinData.Add(other.WinnningsSummary.CashWinData);
            WinnningsSummary.TournamentsWinData.Add(other.WinnningsSummary.TournamentsWinData);
            TournamentSummaries.Add(other.TournamentSummaries);
            ReportData.Add(other.ReportData);
            TotalHandsCount += other.TotalHandsCount;
            return this;
        }

        #endregion

        #region Reading

        /// <summary>
        /// All the player's data of the game type (stored parts included), or null when there is
        /// none.
        /// </summary>
        public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
        {
            return GetFull(gameTypeId, false);
        }

        public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeId)
        {
            return GetFull(gameTypeId, true);
        }

        public int GetHandsCount(int gameTypeId)
        {
            return CountHands(gameTypeId, false);
        }

        public int GetHerosHandsCount(int gameTypeId)
        {
            return CountHands(gameTypeId, true);
        }

        /// <summary>
        /// The game type the player has played most hands of; 0 when none.
        /// </summary>
        public int GetMajorGameTypeId()
        {
            IEnumerable<int> ids = GameTypesData.Keys;
            if (IsPartial)
                ids = ids.Union(GetStoredData()?.GameTypesData.Keys ?? Enumerable.Empty<int>());
            return ids.OrderByDescending(x => GetHandsCount(x)).ThenBy(x => x).FirstOrDefault();
        }

        #endregion

        private static GameTypeStatData NewGameTypeStatData()
        {
            return new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData>() };
        }

        private static GameTypeStatData GetOrCreate(Dictionary<int, GameTypeStatData> gameTypes, int gameTypeId)
        {
            if (!gameTypes.TryGetValue(gameTypeId, out GameTypeStatData data))
            {
                data = NewGameTypeStatData();
                gameTypes.Add(gameTypeId, data);
            }
            return data;
        }

        private static FilterStatData GetOrCreate(GameTypeStatData gameType, int filterId)
        {
            StatData statData = gameType.GetStatData(filterId);
            if (statData == null)
            {
                statData = new StatData();
                gameType.AddStatData(filterId, statData);
            }
            return statData.ToFsd(filterId.GetFilterShortId());
        }

        private static void AddGameTypes(Dictionary<int, GameTypeStatData> target, Dictionary<int, GameTypeStatData> source)
        {
            foreach (KeyValuePair<int, GameTypeStatData> pair in source)
                GetOrCreate(target, pair.Key).CombineWith(pair.Value);
        }

        private PlayersStatisticsData GetStoredData()
        {
            lock (fullDataLock)
                return storedData ?? (storedData = PsdCache.LoadFromDatabase(Player) ?? new PlayersStatisticsData { Player = Player });
        }

        private Dictionary<int, GameTypeStatData> Own(bool heros) => heros ? HerosGameTypesData : GameTypesData;

        private int CountHands(int gameTypeId, bool heros)
        {
            int count = Own(heros).GetValue(gameTypeId)?.HandsCount ?? 0;
            if (IsPartial)
                count += GetStoredData().Own(heros).GetValue(gameTypeId)?.HandsCount ?? 0;
            return count;
        }

        private GameTypeStatData GetFull(int gameTypeId, bool heros)
        {
            GameTypeStatData own = Own(heros).GetValue(gameTypeId);
            if (!IsPartial)
                return own;

            GameTypeStatData stored = GetStoredData().Own(heros).GetValue(gameTypeId);
            lock (fullDataLock)
            {
                Dictionary<int, GameTypeStatData> full = heros
                    ? fullHerosGameTypesData ?? (fullHerosGameTypesData = new Dictionary<int, GameTypeStatData>())
                    : fullGameTypesData ?? (fullGameTypesData = new Dictionary<int, GameTypeStatData>());

                if (!full.TryGetValue(gameTypeId, out GameTypeStatData data))
                {
                    if (own == null && stored == null)
                        return null;

                    // Copies, so the full data can be counted on without touching either part.
                    data = NewGameTypeStatData();
                    if (stored != null)
                        data.CombineWith(stored);
                    if (own != null)
                        data.CombineWith(own);
                    full.Add(gameTypeId, data);
                }

                data.HandsCount = CountHands(gameTypeId, heros);
                return data;
            }
        }

        private void UpdateCached(System.Func<Dictionary<int, GameTypeStatData>> getFull, int filterId, int gameTypeId, CheckFilterData checkData)
        {
            if (!IsPartial)
                return;

            lock (fullDataLock)
            {
                GameTypeStatData data = getFull()?.GetValue(gameTypeId);
                if (data != null)
                    GetOrCreate(data, filterId).StatData.Update(checkData);
            }
        }
    }
}
