using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    /// <summary>
    /// What is known of one tournament, gathered from its imported hands (TournamentInfoRepository).
    /// BuyIn includes the rake.
    /// </summary>
    [ProtoContract]
    public class TournamentInfo : IHasId
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public Rooms Room { get; set; }

        [ProtoMember(3)]
        public float? BuyIn { get; set; }

        [ProtoMember(4)]
        public float? Rake { get; set; }

        [ProtoMember(5)]
        public Currencies Currency { get; set; }

        [ProtoMember(6)]
        public TournamentSpeedTypes SpeedType { get; set; }

        [ProtoMember(7)]
        public int TableSize { get; set; }

        [ProtoMember(8)]
        public bool HasBounty { get; set; }

        [ProtoMember(9)]
        public bool IsDoubleOrNothing { get; set; }

        [ProtoMember(10)]
        public bool IsOmaha { get; set; }

        [ProtoMember(11)]
        public bool IsLimit { get; set; }

        /// <summary>
        /// Starting stack in chips; 0 while no hand showed it.
        /// </summary>
        [ProtoMember(12)]
        public short InitialStacksize { get; set; }

        [ProtoMember(13)]
        public short InitialBbAmount { get; set; }

        /// <summary>
        /// The highest finishing place seen, standing in for the number of entrants.
        /// </summary>
        [ProtoMember(14)]
        public int TotalPlayers { get; set; }

        /// <summary>
        /// True once the tournament is seen to have more entrants than one table seats; null while
        /// that is not known.
        /// </summary>
        [ProtoMember(15)]
        public bool? IsMtt { get; set; }

        public double InitialStacksizeInBb => InitialBbAmount > 0 ? (double)InitialStacksize / InitialBbAmount : 0;

        /// <summary>
        /// Marks the tournament as a multi-table one when more players have finished, or play, than
        /// the table seats.
        /// </summary>
        public void DetectIsMtt(Hand hand)
        {
            if (IsMtt == true || TableSize <= 0)
                return;

            if (TotalPlayers > TableSize || hand.Players.Any(x => x.TournamentInfo.Place > TableSize))
                IsMtt = true;
        }
    }
}
