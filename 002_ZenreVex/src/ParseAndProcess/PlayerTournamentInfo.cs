/*
 * Turns a parsed tournament result into one with no nullable fields. FromParsedData maps a missing
 * parsed object, or a missing place, to zero or false values.
 */
namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player's tournament result in a processed hand; Place 0 means no place yet.
    /// </summary>
    public class PlayerTournamentInfo
    {
        public int Place { get; set; }

        public bool LeftTournament { get; set; }

        public double Prize { get; set; }

        public double Bounty { get; set; }

        public int RebuysCount { get; set; }

        public double RebuyAmount { get; set; }

        /// <summary>
        /// Derived on each read, e.g. RebuysCount 2 gives true, and 0 gives false.
        /// </summary>
        public bool DidRebuy => RebuysCount > 0;

        public static PlayerTournamentInfo FromParsedData(PlayerTournamentInfoParsed data)
        {
            return new PlayerTournamentInfo
            {
                Place = data?.Place ?? 0,
                LeftTournament = data?.LeftTournament ?? false,
                Prize = data?.Prize ?? 0,
                Bounty = data?.Bounty ?? 0,
                RebuysCount = data?.RebuysCount ?? 0,
                RebuyAmount = data?.RebuyAmount ?? 0
            };
        }
    }
}
