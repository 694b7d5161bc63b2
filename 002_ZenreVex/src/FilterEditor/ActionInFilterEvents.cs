/*
 * Declares four Prism composite presentation events, three carrying the view model of an action in
 * a filter and one carrying a whole action row, plus a helper that converts between plain poker
 * action types and filter action types that also record whether the player or a villain acts.
 * GetType combines an action type with a player flag, while GetActionType and IsPlayersAction
 * split a filter action type back into those two parts. For the five covered actions, a round trip
 * returns the original values. The two conversions throw NotImplementedException on any other
 * value.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Subscribers receive the action-in-filter view model that was unselected as the event
    /// payload.
    /// </summary>
    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionAdded : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionRemoved : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    /// <summary>
    /// Unlike the three events above, the payload here is an action row view model rather than a
    /// single action.
    /// </summary>
    public class ActionRowRemoved : CompositePresentationEvent<ActionRowViewModel>
    {
    }

    public static class FilterActionTypesHelper
    {
        /// <summary>
        /// Not an extension method, unlike the two below; for example, Raise with isPlayersAction
        /// false gives VillainRaises, and Fold with true gives PlayerFolds.
        /// </summary>
        public static FilterActionTypes GetType(ActionTypes actionType, bool isPlayersAction)
        {
            switch (actionType)
            {
                case ActionTypes.Bet:
                    return isPlayersAction ? FilterActionTypes.PlayerBets : FilterActionTypes.VillainBets;
                case ActionTypes.Call:
                    return isPlayersAction ? FilterActionTypes.PlayerCalls : FilterActionTypes.VillainCalls;
                case ActionTypes.Check:
                    return isPlayersAction ? FilterActionTypes.PlayerChecks : FilterActionTypes.VillainChecks;
                case ActionTypes.Raise:
                    return isPlayersAction ? FilterActionTypes.PlayerRaises : FilterActionTypes.VillainRaises;
                case ActionTypes.Fold:
                    return isPlayersAction ? FilterActionTypes.PlayerFolds : FilterActionTypes.VillainFolds;
                default:
                    // Any action type outside Bet, Call, Check, Raise and Fold reaches this throw.
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Drops the player or villain side, so PlayerCalls and VillainCalls both map to Call.
        /// </summary>
        public static ActionTypes GetActionType(this FilterActionTypes filterActionType)
        {
            switch (filterActionType)
            {
                case FilterActionTypes.PlayerBets:
                case FilterActionTypes.VillainBets:
                    return ActionTypes.Bet;
                case FilterActionTypes.PlayerCalls:
                case FilterActionTypes.VillainCalls:
                    return ActionTypes.Call;
                case FilterActionTypes.PlayerChecks:
                case FilterActionTypes.VillainChecks:
                    return ActionTypes.Check;
                case FilterActionTypes.PlayerRaises:
                case FilterActionTypes.VillainRaises:
                    return ActionTypes.Raise;
                case FilterActionTypes.PlayerFolds:
                case FilterActionTypes.VillainFolds:
                    return ActionTypes.Fold;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only the five Player values give true; villain values and any unlisted value give false
        /// instead of throwing, unlike the conversions above.
        /// </summary>
        public static bool IsPlayersAction(this FilterActionTypes filterActionType)
        {
            switch (filterActionType)
            {
                case FilterActionTypes.PlayerBets:
                case FilterActionTypes.PlayerCalls:
                case FilterActionTypes.PlayerChecks:
                case FilterActionTypes.PlayerRaises:
                case FilterActionTypes.PlayerFolds:
                    return true;
                default:
                    return false;
            }
        }
    }
}
