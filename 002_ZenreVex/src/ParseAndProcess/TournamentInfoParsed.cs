using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament data of a hand history; buy-in and rake in the tournament's currency.
    /// </summary>
    public class TournamentInfoParsed
    {
        public int? TournamentId { get; set; }

        public double? BuyIn { get; set; }

        public double? Rake { get; set; }

        public Currencies? Currency { get; set; }

        public TournamentSpeedTypes? SpeedType { get; set; }

        public bool? HasBounty { get; set; }

        public bool? IsDoubleOrNothing { get; set; }

        public bool? IsShootout { get; set; }

        public SpecialTournamentInfo SpecialTournamentInfo { get; set; }
    }
}
