using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One tournament in the list of a tournament session: the player's result and what is known
    /// of the tournament.
    /// </summary>
    public class LastTournamentsReportRow
    {
        public PlayerTournamentSummary Summary { get; }

        public TournamentInfo TournamentInfo { get; }

        public Currencies Currency { get; }

        public LastTournamentsReportRow(PlayerTournamentSummary summary, TournamentInfo info, Currencies currency)
        {
            Summary = summary;
            TournamentInfo = info;
            Currency = currency;
        }

        /// <summary>
        /// The prize less the buy-ins paid (entry and rebuys); the prize alone when the buy-in is
        /// not known.
        /// </summary>
        public double Won => Summary.Prize - (Summary.TotalMoneyInvested(TournamentInfo) ?? 0);
    }
}
