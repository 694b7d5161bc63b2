/*
 * Decides whether a DisplayOptions entry applies to a player, using static predicates that return
 * false at the first condition that fails. HitsOnHandStart wraps HitsInitialOptions, which tests
 * the current hand's table size, blinds, player and hero positions, stacks, hand count, player
 * type, room and opportunity count. HitsInitialOptionsBasedOnPreviousHand runs a parallel set of
 * tests against the estimated positions and stacks for the next hand. HitsDynamicOptions tests
 * state that changes during a hand, such as display filters already hit, preflop actions and the
 * current street. Both initial checks share HitsOpportunities, and many checks skip a range whose
 * IsZeroToInf is set.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Options with any FiltersToHit never match here; the empty-count test runs first, so the
        /// longer checks are skipped for them. When everything else passes, the result still
        /// depends on PlayersLeftRange containing the hand's PlayersLeftCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero,
            DisplayOptions displayOptions,
            int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.FiltersToHit.Count == 0
                && HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish,
                    gameTypeStatData,
                    contextFilterId)
                && displayOptions.CanHitOnHandStart())
                return displayOptions.PlayersLeftRange.Contains((double)hand.PlayersLeftCount);

            return false;
        }

        /// <summary>
        /// Position options are bit masks: a position matches when the bitwise AND of the mask and
        /// the player's position is nonzero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero,
            DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData,
            int contextFilterId)
        {
            if (displayOptions.IsIgnored
                || !displayOptions.InitialPlayersRange.Contains((double)hand.ActivePlayersCount)
                || !displayOptions.BBRange.Contains(hand.BBAmount)
                || ((int)displayOptions.Position & (int)player.Position) <= 0)
                return false;

            // When the hero is absent or sitting out and HerosPosition is the full mask of all ten
            // positions, the hero check is skipped. Otherwise a hero must exist and its position
            // must intersect the mask. For example, with no hero and a mask of BTN only, the first
            // clause is true and hero == null makes the second true, so the player is rejected.
            if ((hero != null && !hero.IsSittingOut
                 || displayOptions.HerosPosition !=
                 (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
                  Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                && (hero == null || ((int)displayOptions.HerosPosition & (int)hero.Position) <= 0))
                return false;

            // Every stack figure comes from the precomputed PlayerInHand values, and the hand
            // count is the caller-supplied playerHandsCount.
            if (!displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM)
                || !displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB)
                || !displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM)
                || !displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB)
                || !displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(
                    player.EffStackAmongNextPlayersInBB)
                || !displayOptions.EffInitialStackAmongNextPlayersInM.Contains(
                    player.EffStackAmongNextPlayersInM)
                || !displayOptions.HandsRange.Contains(playerHandsCount))
                return false;

            // position to hero
            if (displayOptions.IsInPositionToHero
                && (hero == null || !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount)))
                return false;

            // Out-of-position needs a hero and rejects any player that IsInPosition reports as in
            // position. IsReg needs a non-fish player and IsFish needs a fish, so an option with
            // both flags set rejects every player.
            if (displayOptions.IsOutOfPositionToHero
                && (hero == null || player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount))
                || displayOptions.IsReg && playerIsFish
                || displayOptions.IsFish && !playerIsFish)
                return false;

            // With a hero, the hero's BB stack must lie in the range. With no hero, the check
            // passes only if the range is IsZeroToInf. The M check below follows the same rule.
            if ((hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB))
                && (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf))
                return false;

            if ((hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM))
                && (hero != null || !displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf))
                return false;

            // Preflop position is judged by comparing the raw enum values. In-position needs a
            // lower value than the hero and out-of-position needs a higher one, so equal values
            // fail both.
            if (displayOptions.IsInPositionToHeroPreflop
                && (hero == null || (int)player.Position >= (int)hero.Position)
                || displayOptions.IsOutOfPositionToHeroPreflop
                && (hero == null || (int)player.Position <= (int)hero.Position))
                return false;

            if (displayOptions.IsZoom && !hand.IsZoom
                || displayOptions.IsPacific && hand.Room != Rooms.Pacific
                || !displayOptions.Ante.Contains(hand.Ante))
                return false;

            // The effective stack against the hero is the smaller of the two initial stacks. For
            // example, a player with 40 BB and a hero with 25 BB tests 25. A null IncludingRooms
            // or ExcludingRooms list places no limit on the room.
            if (!HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId)
                || !displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf &&
                (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(
                    Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB)))
                || !displayOptions.EffInitialStackVsHeroInM.IsZeroToInf &&
                (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(
                    Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM)))
                || !displayOptions.Chipsum.Contains(hand.Chipsum)
                || displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)
                || displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)
                || displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
                return false;

            // An unrestricted first-action range ends the checks with success, so the first-to-act
            // requirement below applies only when the range is narrowed.
            if (displayOptions.EffStackOnFirstActionRange.IsZeroToInf)
                return true;

            // IsEffStackOnFirstActionInBB selects whether the player's effective initial stack is
            // tested in BB or in M.
            return player.IsFirstToActInHand
                   && displayOptions.EffStackOnFirstActionRange.Contains(
                       displayOptions.IsEffStackOnFirstActionInBB
                           ? player.EffInitialStacksizeInBB
                           : player.EffInitialStacksizeInM);
        }

        /// <summary>
        /// Mirrors HitsInitialOptions but uses the positions, stacks and active-player count
        /// estimated for the next hand, with stacks converted from amounts using this hand's M and
        /// BBAmount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero,
            DisplayOptions displayOptions,
            int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (!displayOptions.CanHitOnHandStart() || displayOptions.IsIgnored)
                return false;

            // As at hand start, any FiltersToHit rules the option out. The position mask is tested
            // against EstimatedPositionInNextHand.
            if (displayOptions.FiltersToHit.Count != 0
                || !displayOptions.InitialPlayersRange.Contains((double)hand.ActivePlayersCount)
                || !displayOptions.BBRange.Contains(hand.BBAmount)
                || ((int)displayOptions.Position & (int)player.EstimatedPositionInNextHand) <= 0)
                return false;

            // Unlike the current-hand check, IsSittingOut is not consulted. Only a missing hero
            // together with the full position mask skips this test.
            if ((hero != null
                 || displayOptions.HerosPosition != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP |
                                                     Positions.MP1 | Positions.MP2 | Positions.CO |
                                                     Positions.BTN | Positions.SB | Positions.BB))
                && (hero == null ||
                    ((int)displayOptions.HerosPosition & (int)hero.EstimatedPositionInNextHand) <= 0))
                return false;

            // Estimated amounts are divided by M or BBAmount and passed through RoundDeviation
            // before the range test. For example, an estimated stack of 2000 with BBAmount 100
            // gives 20 BB.
            if (!displayOptions.InitialStacksizeInMRange.Contains(
                    (player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())
                || !displayOptions.InitialStacksizeInBBRange.Contains(
                    (player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                || !displayOptions.EffInitialStacksizeInBBRange.Contains(
                    (player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                || !displayOptions.EffInitialStacksizeInMRange.Contains(
                    (player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation()))
                return false;

            // The smaller of the player's and the hero's estimated stacks is used. A restricted
            // range needs a hero.
            if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                && (hero == null ||
                    !displayOptions.EffInitialStackVsHeroInBB.Contains(
                        (Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) /
                         hand.BBAmount).RoundDeviation())))
                return false;

            if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                && (hero == null ||
                    !displayOptions.EffInitialStackVsHeroInM.Contains(
                        (Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) /
                         hand.M).RoundDeviation())))
                return false;

            // A restricted hero-stack range rejects the player when there is no hero. An
            // IsZeroToInf range skips the test even when a hero is present.
            if (!displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf
                && (hero == null ||
                    !displayOptions.HerosInitialStacksizeInBBRange.Contains(
                        (hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())))
                return false;

            if (!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf
                && (hero == null ||
                    !displayOptions.HerosInitialStacksizeInMRange.Contains(
                        (hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()))
                || !displayOptions.HandsRange.Contains(handsCount))
                return false;

            // In-position tests use EstimatedActivePlayersCountInNextHand rather than the current
            // count.
            if (displayOptions.IsInPositionToHero
                && (hero == null || !player.EstimatedPositionInNextHand.IsInPosition(
                    hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand)))
                return false;

            if (displayOptions.IsOutOfPositionToHero
                && (hero == null || player.EstimatedPositionInNextHand.IsInPosition(
                    hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand)))
                return false;

            // Player type, preflop position order, zoom, room, ante, opportunities and chipsum
            // follow the same rules as in HitsInitialOptions.
            if (displayOptions.IsReg && playerIsFish
                || displayOptions.IsFish && !playerIsFish
                || displayOptions.IsInPositionToHeroPreflop
                && (hero == null || (int)player.EstimatedPositionInNextHand >= (int)hero.EstimatedPositionInNextHand)
                || displayOptions.IsOutOfPositionToHeroPreflop
                && (hero == null || (int)player.EstimatedPositionInNextHand <= (int)hero.EstimatedPositionInNextHand)
                || displayOptions.IsZoom && !hand.IsZoom
                || displayOptions.IsPacific && hand.Room != Rooms.Pacific
                || !displayOptions.Ante.Contains(hand.Ante)
                || !displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId)
                || !displayOptions.Chipsum.Contains(hand.Chipsum))
                return false;

            if (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)
                || displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)
                || displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
                return false;

            return displayOptions.CanHitOnHandStart();
        }

        /// <summary>
        /// A null options object counts as a match. Ignored options or missing dynamic data never
        /// match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
        {
            if (options != null)
            {
                if (options.IsIgnored || data == null)
                    return false;

                if (options.FiltersToHit.Count > 0)
                {
                    // In OR mode at least one required filter id must be among the hit ids;
                    // otherwise every required id must be hit.
                    if (options.IsIncludingFiltersOR)
                    {
                        if (options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                        {
                        }
                        else
                            return false;
                    }
                    else if (options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                    }
                    else
                        return false;
                }

                if (options.ExcludingFilters.Count > 0)
                {
                    // In OR mode any hit excluding filter rejects the player; otherwise only a hit
                    // on all of them rejects. For example, with excluding ids {1,2} and hit ids
                    // {1}, OR mode rejects and AND mode passes.
                    if (options.IsExcludingFiltersOR)
                    {
                        if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                            return false;
                    }
                    else if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }

                // A folded player is hidden when either this option or the global HideHudIfFolded
                // setting asks for it. Each IsPlayerDid flag requires the matching preflop action
                // in the data, each street must be enabled for the current one, and a restricted
                // first-action range rejects players with no recorded BB figure.
                if ((options.HideWhenPlayerFolded || Config.ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded ||
                    options.IsPlayerDid3bet && !data.Did3betPreflop ||
                    options.IsPlayerDidCall3bet && !data.Called3betPreflop
                    || (options.IsPlayerDidCallOpenRaise && !data.CalledOpenRaisePreflop) ||
                    options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop ||
                    options.IsHuOnFlop && !data.IsHeadsUpOnFlop ||
                    (!options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop) ||
                    (!options.ShowOnFlop && data.CurrentStreet == Streets.Flop) ||
                    (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn) ||
                    (!options.ShowOnRiver && data.CurrentStreet == Streets.River) ||
                    !options.PlayersLeftRange.Contains((double)data.PlayersLeftCount) ||
                    (!options.EffStackOnFirstActionRange.IsZeroToInf && (!data.EffStackOnFirstActionInBB.HasValue ||
                                                                         !options.EffStackOnFirstActionRange.Contains(
                                                                             options.IsEffStackOnFirstActionInBB
                                                                                 ? data.EffStackOnFirstActionInBB
                                                                                     .Value
                                                                                 : data.EffStackOnFirstActionInM
                                                                                     .Value))) ||
                    (!options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf &&
                     (!data.EffStackOnFirstActionAmongVpipedInBB.HasValue ||
                      !options.EffStackOnFirstActionAmongVpipedRange.Contains(
                          options.IsEffStackOnFirstActionAmongVpipedInBB
                              ? data.EffStackOnFirstActionAmongVpipedInBB.Value
                              : data.EffStackOnFirstActionAmongVpipedInM.Value))))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Tests the opportunity count for the chosen filter against the Opportunities range. It is
        /// reached from both initial checks, through a static call in one and extension syntax in
        /// the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData,
            int contextFilterId)
        {
            // With no filter id from either source, or an unrestricted range, there is nothing to
            // test, so the method returns true.
            if (displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0
                || displayOptions.Opportunities.IsZeroToInf)
                return true;

            // Missing stat data is treated as zero opportunities, so it passes only if zero lies
            // in the range.
            if (gameTypeStatData == null)
                return displayOptions.Opportunities.Contains(0d);

            // The option's own filter id takes precedence over the context id. For example,
            // OpportuniesFilterId 0 with contextFilterId 7 reads the opportunities for filter 7.
            return displayOptions.Opportunities.Contains(
                gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0
                    ? contextFilterId
                    : displayOptions.OpportuniesFilterId));
        }
    }
}
