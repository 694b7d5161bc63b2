/*
 * Builds the HudData snapshot a HUD draws from, in two forms: one at hand start, with no
 * per-player display data, and one after each action, with per-player display data and the filters
 * each player hits. Both resolve the HUD profile from the hand's game type unless one is passed
 * in, log a warning and return null when none is found, and pick the seat player from the given
 * one, then the hero, then the sitting-out hero. The providers they use are fetched once from
 * Workflow in the static constructor and shared by every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Common;
using System;
using ZenreVex.DataView;
using Gurock.SmartInspect;

namespace ZenreVex.Hud
{
    public class HudDataHelper
    {
        private static readonly HudProfileProxyProvider HudProfileProxyProvider;
        private static readonly FilterCheckProxyProvider FilterCheckProxyProvider;

        /// <summary>
        /// Public and not readonly, so code outside can replace the provider the static constructor
        /// set; later calls then use the replacement.
        /// </summary>
        public static IProfileForGametypeProvider ProfileForGametypeProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HudDataHelper()
        {
            HudProfileProxyProvider = Workflow.Get<HudProfileProxyProvider>();
            FilterCheckProxyProvider = Workflow.Get<FilterCheckProxyProvider>();
            ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            // A profile passed by the caller wins; only when it is null is one looked up by the
            // hand's game type.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);
                return null;
            }

            // The start snapshot marks IsInitialHandState and leaves PlayerDynamicDisplayDatas
            // null, so no per-player data or filter hits exist yet; the popup proxy is looked up
            // by the profile id.
            return new HudData
                       {
                           Hand = hand,
                           GameTypeOption = hand.GameTypeOption,
                           IsInitialHandState = true,
                           HandSource = handSource,
                           HudProfile = hudProfile,
                           TableHwnd = hand.TableHwnd,
                           TableName = hand.TableName,
                           PlayerDynamicDisplayDatas = null,
                           PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                           HudPopupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id),
                           MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                           DynamicMessage = hand.DynamicMessage
                       };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            // Unlike a missing profile, a zero window handle is a precondition failure and throws
            // instead of returning null.
            if (hand.TableHwnd == IntPtr.Zero)
                throw new InvalidOperationException("hand.TableHwnd can't be zero");

            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);
                return null;
            }

            // The proxy may be null; then no filters are checked, the dictionary below stays
            // empty, and a HudData is still returned.
            PopupProxy popupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id);
            // look up active filter settings, fill one global Dictionary containing ALL data for ALL players
            HandAnalyzer handTypes = new HandAnalyzer(hand, new ActionHitsRanges());
            // Keyed by the strings CheckCases returns and read back below by player nickname, each
            // holding the ids of the filters that hit; if filters 3 and 7 both return the same
            // name, that entry holds [3, 7].
            Dictionary<string, List<int>> playersHitedFilters = new Dictionary<string, List<int>>();
            if (popupProxy != null)
                foreach (FilterCheckProxy filterCheckProxy in popupProxy.DisplayFiltersProxies)
                {
                    List<string> casesHit = handTypes.CheckCases(filterCheckProxy);
                    // A null result from CheckCases means the filter hit nobody and is skipped.
                    if (casesHit != null)
                        casesHit.ForEach(x => playersHitedFilters.AddOrAddToList(x, filterCheckProxy.BaseFilter.Id));
                }

            // Every player in the hand gets display data, built with that player's list of hit
            // filter ids taken from the dictionary.
            return new HudData
            {
                Hand = hand,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = hand.Players.Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = popupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage
            };
        }
    }
}
