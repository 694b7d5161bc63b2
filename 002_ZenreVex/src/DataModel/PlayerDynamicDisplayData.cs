/*
 * Equality walks every value: the player by nickname and room, the flags, counts and stacks one by
 * one, and the display filter ids as a set; the hash mixes only a few of those values, which equal
 * instances always share.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The state of one player in the hand being played, as the HUD's display options read it
    /// (street, fold, preflop actions, effective stacks, display filters hit). Two instances are
    /// equal when every value is equal, so the HUD can skip refreshes for an unchanged state.
    /// </summary>
    public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
    {
        public NicknameRoom Player { get; set; }
        public Streets CurrentStreet { get; set; }
        /// <summary>
        /// Compared as sets, so {3, 7} equals {7, 3}; a null set counts as empty.
        /// </summary>
        public HashSet<int> HitedDisplayFiltersIds { get; set; } = new HashSet<int>();
        public bool IsFolded { get; set; }
        public bool IsHeroFolded { get; set; }
        public bool OpenRaisedPreflop { get; set; }
        public bool CalledOpenRaisePreflop { get; set; }
        public bool Did3betPreflop { get; set; }
        public bool Called3betPreflop { get; set; }
        public bool IsHeadsUpOnFlop { get; set; }
        public int PlayersLeftCount { get; set; }
        /// <summary>
        /// The nullable stacks compare with lifted equality: two nulls are equal, but 25.0 against
        /// null is not.
        /// </summary>
        public double? EffStackOnFirstActionInBB { get; set; }
        public double? EffStackOnFirstActionInM { get; set; }
        public double? EffStackOnFirstActionAmongVpipedInBB { get; set; }
        public double? EffStackOnFirstActionAmongVpipedInM { get; set; }

        public bool Equals(PlayerDynamicDisplayData other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Player must be set on both sides, since its nickname and room are read directly.
            return Player.Nickname == other.Player.Nickname && Player.Room == other.Player.Room
                && CurrentStreet == other.CurrentStreet
                && IsFolded == other.IsFolded
                && IsHeroFolded == other.IsHeroFolded
                && OpenRaisedPreflop == other.OpenRaisedPreflop
                && CalledOpenRaisePreflop == other.CalledOpenRaisePreflop
                && Did3betPreflop == other.Did3betPreflop
                && Called3betPreflop == other.Called3betPreflop
                && IsHeadsUpOnFlop == other.IsHeadsUpOnFlop
                && PlayersLeftCount == other.PlayersLeftCount
                && EffStackOnFirstActionInBB == other.EffStackOnFirstActionInBB
                && EffStackOnFirstActionInM == other.EffStackOnFirstActionInM
                && EffStackOnFirstActionAmongVpipedInBB == other.EffStackOnFirstActionAmongVpipedInBB
                && EffStackOnFirstActionAmongVpipedInM == other.EffStackOnFirstActionAmongVpipedInM
                && (HitedDisplayFiltersIds ?? new HashSet<int>()).SetEquals(other.HitedDisplayFiltersIds ?? new HashSet<int>());
        }

        /// <summary>
        /// Any object that is not a PlayerDynamicDisplayData becomes null here and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as PlayerDynamicDisplayData);

        /// <summary>
        /// Every property is settable, so changing one of these values after the instance goes into
        /// a hash-based collection changes its hash.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Player.Nickname, Player.Room, CurrentStreet, IsFolded, PlayersLeftCount);
    }
}
