using System;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// The header of a hand history only: enough to file a hand (room, number, date, hero,
    /// tournament) without reading its actions.
    /// </summary>
    public class HandLightParseResult
    {
        public Rooms Room { get; set; }

        public long GameNumber { get; set; }

        public DateTime? DatePlayed { get; set; }

        public bool IsTourney { get; set; }

        public int? TournamentId { get; set; }

        public string HeroName { get; set; }
    }
}
