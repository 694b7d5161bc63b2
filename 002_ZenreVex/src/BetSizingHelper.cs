/*
 * Decides whether an action recorded in a hand matches a bet-sizing option. A match needs the same
 * action type (exact for ActionHitCase, analogous for ActionHitOpp) and the same street as the
 * option's hand stage. The amount and the effective stack must also fall in the option's ranges,
 * expressed in the unit the option's flags select. The private helpers turn an action into a
 * number in that unit. GetPossibleAmountRange does the same for the whole span of amounts the
 * actor could have chosen.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        /// <summary>
        /// find out if provided BetSizingOption is suitable for hitting the action you have in hand
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            // Folds and calls have no size of their own, so they are judged by the action they
            // answer: its amount, stack ratio and all-in state. Without a previous non-fold action
            // they never match.
            switch (bsOption.ActionType)
            {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    if (actionInHand.PreviousNonFoldAction == null)
                        return false;

                    // Every condition must hold. IsAllin requires the answered action to be almost
                    // all-in, NotAllin forbids it, and with both flags clear the all-in state is
                    // ignored.
                    return (actionInHand.Type == bsOption.ActionType &&
                        actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                        bsOption.AmountRange.Contains(GetActionAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                        bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0) &&
                        (!bsOption.IsAllin || actionInHand.PreviousNonFoldAction.IsAlmostAllin) &&
                        (!bsOption.NotAllin || !actionInHand.PreviousNonFoldAction.IsAlmostAllin));
                default:
                    // Bets, raises and checks are judged by their own amount, effective stack and
                    // all-in state.
                    return actionInHand.Type == bsOption.ActionType &&
                        actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                        bsOption.AmountRange.Contains(GetActionAmount(actionInHand, bsOption), 0.001) &&
                        bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001) &&
                        (!bsOption.IsAllin || actionInHand.IsAlmostAllin) &&
                        (!bsOption.NotAllin || !actionInHand.IsAlmostAllin);
            }
        }

        /// <summary>
        /// find out if provided Opp BetSizingOption is suitable for hitting the action you have in hand
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption,
            PlayerInHand playerInHand, Hand hand)
        {
            switch (bsOption.ActionType)
            {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    if (actionInHand.PreviousNonFoldAction == null)
                        return false;

                    // IsAnalogueTo is used here instead of the exact type equality used in
                    // ActionHitCase, so opponent actions the extension treats as analogous also
                    // hit.
                    return (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                        actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                        bsOption.AmountRange.Contains(GetActionAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                        bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0) &&
                        (!bsOption.IsAllin || actionInHand.PreviousNonFoldAction.IsAlmostAllin) &&
                        (!bsOption.NotAllin || !actionInHand.PreviousNonFoldAction.IsAlmostAllin));
                default:
                    // Opponent bets and raises hit if any amount they could have chosen on this
                    // spot overlaps the option's amount range, not only the amount actually
                    // chosen. A raise option also needs a raise to have been possible, and the
                    // all-in flags are not checked here.
                    return (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                        actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                        // bsOption.AmountRange intersect with a possible action amount range
                        GetPossibleAmountRange(actionInHand, bsOption, hand).
                        Intersect(bsOption.AmountRange, 0.001) &&
                        bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001) &&
                        (bsOption.ActionType != ActionTypes.Raise || actionInHand.IsRaisePossible));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetStacksize(ActionInHand a, BetSizingOption c)
        {
            // The unit is taken from the first flag set, in the order ToPot, InBB, InM,
            // ToPrevAction, and an option with none of them throws. Example: an effective stack of
            // 300 before a pot of 60 gives 5.
            if (c.ToPot)
                return a.EffStacksize / a.PotBeforeAction;
            if (c.InBB)
                return a.EffStacksizeInBB;
            if (c.InM)
                return a.EffStacksizeInM;
            if (c.ToPrevAction)
                return a.EffStacksizeToPrevAction;

            throw new ArgumentException("wrong stacksize type");
        }

        /// <summary>
        /// calculate needed action amount, using bet size option format provided
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetActionAmount(ActionInHand a, BetSizingOption c)
        {
            // The flag order matches GetStacksize, so an option with several flags measures amount
            // and stack in the same unit.
            if (c.ToPot)
                return a.AmountToPot;
            if (c.InBB)
                return a.AmountEffInBB;
            if (c.InM)
                return a.AmountEffInM;
            if (c.ToPrevAction)
                return a.AmountToPrevAction;

            throw new ArgumentException("wrong amount type");
        }

        /// <summary>
        /// Get AmountRange using a provided actionInHand and betSizingOption.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs,
            Hand hand)
        {
            Range range;

            // A fold or call collapses to the single point AmountToCall. Passing a Check option
            // throws.
            switch (bs.ActionType)
            {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    range = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
                    break;
                case ActionTypes.Raise:
                    range = actionInHand.PossibleRaiseAmountRange.Clone();
                    break;
                case ActionTypes.Bet:
                    range = actionInHand.PossibleBetAmountRange.Clone();
                    break;
                default:
                    throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
            }

            // This flag order (InBB, InM, ToPot, ToPrevAction) differs from the helpers above.
            // Example: a possible bet of 20 to 100 with a big blind of 10 becomes 2 to 10.
            if (bs.InBB)
                return range.Divide(hand.BBAmount);

            if (bs.InM)
                return range.Divide(hand.M);

            if (bs.ToPot)
                return range.Divide(actionInHand.PotBeforeAction);

            if (bs.ToPrevAction)
            {
                // With no previous non-fold action, or one of amount zero, there is nothing to
                // divide by, so a default-constructed Range is returned instead.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0)
                    return range.Divide(actionInHand.PreviousNonFoldAction.Amount);
                else
                    return new Range();
            }

            throw new ArgumentException("wrong amount type");
        }
    }
}
