/*
 * Holds protobuf-serializable criteria over tournament info and tests a tournament against them.
 * Ranges start unrestricted, the room is optional, and the bounty flag narrows only when true.
 * HitsAllHands checks whether the filter still matches those defaults, and Equals compares all six
 * criteria.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoMember(1)]
        public Range BuyIn;
        [ProtoMember(2)]
        public Range InitialStacksizeInBb;
        [ProtoMember(3)]
        public bool HasBounty;
        [ProtoMember(4)]
        public Rooms? Room;
        [ProtoMember(5)]
        public Range TableSize;
        [ProtoMember(6)]
        public Range TotalPlayers;

        /// <summary>
        /// A new filter lets every tournament through.
        /// </summary>
        public TournamentInfoFilter()
        {
            BuyIn = Range.ZeroToInf;
            InitialStacksizeInBb = Range.ZeroToInf;
            TableSize = new Range(2, 10);
            TotalPlayers = Range.ZeroToInf;
        }

        /// <summary>
        /// Mirrors the constructor defaults: true while each range Overlaps its default, no bounty
        /// is required and no room is chosen.
        /// </summary>
        public bool HitsAllHands()
        {
            return BuyIn.Overlaps(Range.ZeroToInf) &&
                   InitialStacksizeInBb.Overlaps(Range.ZeroToInf) &&
                   HasBounty == false &&
                   Room == null &&
                   TableSize.Overlaps(new Range(2, 10)) &&
                   TotalPlayers.Overlaps(Range.ZeroToInf);
        }

        public bool Hits(TournamentInfo info)
        {
            // A tournament with no recorded buy-in is judged by whether the BuyIn range itself
            // Overlaps zero to infinity, not by Contains. Every other criterion must hold as well.
            return (info.BuyIn.HasValue ? BuyIn.Contains(info.BuyIn.Value) : BuyIn.Overlaps(Range.ZeroToInf)) &&
                   InitialStacksizeInBb.Contains(info.InitialStacksizeInBb) &&
                   (!HasBounty || info.HasBounty) &&
                   (!Room.HasValue || ((info.Room == Room.Value))) &&
                   TableSize.Contains(info.TableSize) &&
                   TotalPlayers.Contains(info.TotalPlayers);
        }

        /// <summary>
        /// A null other throws, since its fields are read directly.
        /// </summary>
        public bool Equals(TournamentInfoFilter other)
        {
            return  BuyIn.Equals(other.BuyIn) &&
                    (InitialStacksizeInBb.Equals(other.InitialStacksizeInBb)) &&
                    (HasBounty == other.HasBounty) &&
                    (Room == other.Room) &&
                    TableSize.Equals(other.TableSize) &&
                    (TotalPlayers.Equals(other.TotalPlayers));
        }
    }
}
