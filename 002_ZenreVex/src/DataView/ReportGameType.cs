/*
 * Builds a game-type summary from a hand's data and renders it as a short label. The label holds
 * the betting type with the big blind, the seat count or HU, and optional CAP and Fast tags.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Represents one game type, that, for example, is played in one hand
    /// </summary>
    public struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;

        /// <summary>
        /// FromReportHandData leaves PlayersInHand and IsHoldem at their defaults, yet ToString
        /// reads PlayersInHand to choose between HU and the seat count.
        /// </summary>
        public int PlayersInHand;
        public int TableSize;
        public int BBAmount;

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            bool isTourney = data.IsTourney;

            var gameType = new ReportGameType
            {
                IsNoLimit = !data.IsLimit && !data.IsPotLimit,
                IsLimit = data.IsLimit,
                IsPotLimit = data.IsPotLimit,
                IsCash = !isTourney,
            };

            gameType.IsTourney = isTourney;
            gameType.IsCap = data.IsCap;
            gameType.IsZoom = data.IsZoom;
            // A hand that started with two players counts as a two-seat table whatever table size
            // was recorded.
            gameType.TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize;
            gameType.BBAmount = data.BBAmount;

            return gameType;
        }

        public override string ToString()
        {
            // The betting label falls back to PL when neither no-limit nor limit is set. Example:
            // no-limit, BBAmount 50, TableSize 6, PlayersInHand 3 and IsZoom give "NL50, 6max,
            // Fast"; with PlayersInHand 2 it reads "NL50, HU, Fast".
            string x = IsNoLimit ? "NL" : IsLimit ? "LIM" : "PL";
            string result = $"{x}{BBAmount}, {(PlayersInHand == 2 ? "HU" : TableSize + "max")}";

            if (IsCap)
                result = result + ", CAP";

            if (IsZoom)
                result = result + ", Fast";

            return result;
        }
    }
}
