using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The result of checking one player's hand against one filter: whether it was an
    /// opportunity and a case, the action that hit, the player's and villains' next actions, the
    /// bet sizings, groups and board groups it fell into, and its profit. StatData.Update adds it
    /// to the filter's statistic.
    /// </summary>
    public class CheckFilterData
    {
        public Filter Filter;
        public Hand Hand;
        public PlayerInHand PlayerInHand;

        public HitCaseOpp HitCaseOpp = new HitCaseOpp();

        /// <summary>
        /// The player's action at the decision the filter counts: the case's action or, for an
        /// opportunity only, what he did instead; null when the filter names no action of his.
        /// </summary>
        public ActionInHand HitedAction;
        public ActionTypes HitedActionType;

        /// <summary>
        /// The type of the player's last action within the filter's actions.
        /// </summary>
        public ActionTypes? LastHerosActionTypeInFilter;

        public ActionInHand NextHerosAction;
        public ActionTypes? NextHerosActionType;
        public ActionInHand NextVillainsAction;
        public ActionTypes? NextVillainsActionType;

        public bool IsPreflopFilter;
        public bool IsVsHero;

        /// <summary>
        /// What the player won or lost from the hit action on.
        /// </summary>
        public double ActionProfit;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();

        /// <summary>
        /// Ids of the hand strength groups (FilterGroup) the player's hand fell into.
        /// </summary>
        public List<int> HitedGroups;

        /// <summary>
        /// Short ids of the board groups the board fell into.
        /// </summary>
        public List<byte> HitedBoardGroups;

        /// <summary>
        /// For how many days back the statistic also keeps counts by period; 0 keeps none.
        /// </summary>
        public int DaysToKeepExtraStat;
    }
}
