namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player's tournament result as the hand history writes it.
    /// </summary>
    public class PlayerTournamentInfoParsed
    {
        public int? Place { get; set; }

        public bool LeftTournament { get; set; }

        public double Prize { get; set; }

        public double Bounty { get; set; }

        public int RebuysCount { get; set; }

        public double RebuyAmount { get; set; }

        public void AddPrize(double prize) => Prize += prize;

        public void AddBounty(double bounty) => Bounty += bounty;
    }
}
