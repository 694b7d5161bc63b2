/*
 * Builds the per-player snapshot used for dynamic display, combining fields of the player with
 * hand-level values such as the street, the players left and the hero's fold state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.Hud
{
    public class PlayerDynamicDisplayDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFilters)
        {
            // Stacks are turned into big blinds and M by dividing by the hand's values. Example:
            // an effective stack of 2500 with a big blind of 100 gives 25 BB. A null stack gives
            // null instead of a number. A null filter list becomes an empty set, and duplicate ids
            // collapse. The hero counts as folded when the hand has no hero.
            var dynamicStats = new PlayerDynamicDisplayData
            {
                Player = player.Nickname.ToNicknameRoom(hand.Room),
                CurrentStreet = hand.LastStreet,
                HitedDisplayFiltersIds = hitedDisplayFilters?.ToHashSet() ?? new HashSet<int>(),
                IsFolded = player.IsFolded,
                OpenRaisedPreflop = player.OpenRaisedPreflop,
                Called3betPreflop = player.Called3betPreflop,
                CalledOpenRaisePreflop = player.CalledOpenRaisePreflop,
                Did3betPreflop = player.Did3betPreflop,
                IsHeadsUpOnFlop = player.WasHuOnFlop,
                EffStackOnFirstActionInBB = (player.EffStackOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionInM = (player.EffStackOnFirstAction / hand.M)?.RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInBB = (player.EffStackAmongVpipedOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInM = (player.EffStackAmongVpipedOnFirstAction / hand.M)?.RoundDeviation(),
                PlayersLeftCount = hand.PlayersLeftCount,
                IsHeroFolded = !hand.HasHero || hand.GetHero().IsFolded,
            };

            return dynamicStats;
        }
    }
}
