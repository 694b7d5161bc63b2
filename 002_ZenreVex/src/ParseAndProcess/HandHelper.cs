/*
 * Builds partial copies of a poker hand for replaying it up to a chosen point. Each method
 * rebuilds a hand from the given hand's history text and trims its street data or actions. It then
 * processes the trimmed hand with the passed reg helper, or with the shared static one resolved
 * once through Workflow.
 */
using ZenreVex.Poker;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using JetBrains.Annotations;

namespace ZenreVex.ParseAndProcess
{
    public class HandHelper
    {
        #region FIELDS
        // ReSharper disable once InconsistentNaming
        private static readonly IRegHelper _regHelper = Workflow.Get<IRegHelper>();

        #endregion
        #region METHODS

        /// <summary>
        /// Возвращает руку, которая получится после совершения действия lastActionIndex на улице lastStreet
        /// </summary>
        public static Hand GetPartialHandProcessed(Hand hand,int lastActionIndex, Streets lastStreet, IRegHelper iRegHelper = null)
        {
            var partialHand = Hand.FromHandHistoryUnprocessed(hand.HH);
            // An index of -1 drops all street data. An index below -1 skips every trim, so the
            // whole hand is processed.
            if (lastActionIndex == -1)
            {
                partialHand.RemoveAllStreetDatas();
            }
            else if(lastActionIndex >=0)
            {
                partialHand.RemoveAllStreetDatasUntil(lastStreet);
                // The index counts the actions left after street trimming, so index 0 cuts at the
                // first remaining action. ElementAt throws if the index is past the end.
                partialHand.RemoveActionUntil(partialHand.GetAllActions().ElementAt(lastActionIndex));
            }
            // A passed helper takes priority over the shared static one.
            partialHand.Process(iRegHelper ?? _regHelper);
            return partialHand;
        }

        public static Hand GetPartialHandAfterDeal(Hand hand, Streets lastStreet, IRegHelper iRegHelper = null)
        {
            var partialHand = Hand.FromHandHistoryUnprocessed(hand.HH);
            partialHand.RemoveAllStreetDatasUntil(lastStreet);
            // The street's data is kept, but its action list is emptied.
            partialHand.GetStreetData(lastStreet).Actions.Clear();
            partialHand.Process(iRegHelper ?? _regHelper);
            return partialHand;
        }

        public static Hand GetHandInInitialStateProcessed(Hand hand, IRegHelper iRegHelper = null)
        {
            var partialHand = Hand.FromHandHistoryUnprocessed(hand.HH);
            partialHand.RemoveAllStreetDatas();
            // Both flags are set before Process, so processing already sees them.
            partialHand.IsPartial = true;
            partialHand.IsInInitialState = true;
            partialHand.Process(iRegHelper ?? _regHelper);
            return partialHand;
        }
        #endregion
    }
}
