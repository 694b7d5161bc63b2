/*
 * Converts poker action values to and from text and sorts them into two groups of interchangeable
 * actions. Bet and Check form one group and Fold, Call and Raise the other; GetAnalogActionTypes,
 * IsAnalogueTo and IsRaiseGroup all follow this split. The text helpers give the capitalized name,
 * the lowercase singular or plural, or a one-letter code, and two helpers parse strings back into
 * actions. Most switches throw ArgumentException for an action outside the five listed. The
 * exceptions are ToActionType, which returns null, and IsRaiseGroup and IsFoldOrCheck, which
 * return false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker {
    public static class ActionTypesExtensions {
        /// <summary>
        /// Returns the other actions of the same group, never the action itself, as a new list on
        /// every call, so the caller may change it; for example Call gives Fold and Raise, and
        /// Check gives only Bet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes action) {
            switch (action) {
                case ActionTypes.Bet:
                    return new List<ActionTypes> { ActionTypes.Check };
                case ActionTypes.Check:
                    return new List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Call:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Fold:
                    return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Unlike GetAnalogActionTypes, this counts an action as analogous to itself: Raise against
        /// Raise returns true, as does Check against Check. Any pairing across the two groups, such
        /// as Call against Bet, returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAnalogueTo(this ActionTypes action, ActionTypes action1) {
            switch (action) {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                case ActionTypes.Raise:
                    if (action1 == ActionTypes.Fold || action1 == ActionTypes.Call) {
                        return true;
                    }
                    if (action1 == ActionTypes.Raise) {
                        return true;
                    }

                    return false;
                case ActionTypes.Check:
                    if (action1 == ActionTypes.Bet) {
                        return true;
                    }

                    return action1 == ActionTypes.Check;
                case ActionTypes.Bet:
                    if (action1 == ActionTypes.Bet) {
                        return true;
                    }

                    return action1 == ActionTypes.Check;
            }

            // Reached only when the first action is none of the five listed; the second argument
            // is not looked at on this path.
            throw new ArgumentException("wrong action");
        }

        /// <summary>
        /// Builds on ToLongAbbr, so Raise gives "Raises" and an unlisted value throws from
        /// ToLongAbbr.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbrWithS(this ActionTypes type) {
            return type.ToLongAbbr() + "s";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbr(this ActionTypes type) {
            switch (type) {
                case ActionTypes.Fold:
                    return "Fold";
                case ActionTypes.Check:
                    return "Check";
                case ActionTypes.Bet:
                    return "Bet";
                case ActionTypes.Raise:
                    return "Raise";
                case ActionTypes.Call:
                    return "Call";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbrLowCaseS(this ActionTypes type) {
            switch (type) {
                case ActionTypes.Fold:
                    return "folds";
                case ActionTypes.Check:
                    return "checks";
                case ActionTypes.Bet:
                    return "bets";
                case ActionTypes.Raise:
                    return "raises";
                case ActionTypes.Call:
                    return "calls";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbrLowCase(this ActionTypes type) {
            switch (type) {
                case ActionTypes.Fold:
                    return "fold";
                case ActionTypes.Check:
                    return "check";
                case ActionTypes.Bet:
                    return "bet";
                case ActionTypes.Raise:
                    return "raise";
                case ActionTypes.Call:
                    return "call";
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Check uses "X" rather than its first letter, which would clash with Call's "C".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShortAbr(this ActionTypes type) {
            switch (type) {
                case ActionTypes.Fold:
                    return "F";
                case ActionTypes.Check:
                    return "X";
                case ActionTypes.Bet:
                    return "B";
                case ActionTypes.Raise:
                    return "R";
                case ActionTypes.Call:
                    return "C";
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Accepts only the exact capitalized singular names that ToLongAbbr produces and returns
        /// the same letters as ToShortAbr; any other text, including lowercase or plural forms,
        /// throws with that text as the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShorActionAbbr(this string actionStr) {
            switch (actionStr) {
                case "Raise":
                    return "R";
                case "Check":
                    return "X";
                case "Bet":
                    return "B";
                case "Fold":
                    return "F";
                case "Call":
                    return "C";
            }

            throw new ArgumentException(actionStr);
        }

        /// <summary>
        /// Either case of the first letter and an optional trailing "s" are accepted. Check and
        /// Fold forms are also matched with a trailing carriage return, but Call, Raise and Bet
        /// forms are not, so "Folds\r" gives Fold while "Bets\r" gives null. Any other text,
        /// including all-capital words or a null string, returns null rather than throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionTypes? ToActionType(this string actionStr) {
            switch (actionStr) {
                case "Call":
                case "Calls":
                case "call":
                case "calls":
                    return ActionTypes.Call;
                case "raise":
                case "raises":
                case "Raise":
                case "Raises":
                    return ActionTypes.Raise;
                case "check":
                case "checks":
                case "Check":
                case "Checks":
                case "check\r":
                case "checks\r":
                case "Check\r":
                case "Checks\r":
                    return ActionTypes.Check;
                case "bet":
                case "bets":
                case "Bet":
                case "Bets":
                    return ActionTypes.Bet;
                case "fold":
                case "folds":
                case "Fold":
                case "Folds":
                case "fold\r":
                case "folds\r":
                case "Fold\r":
                case "Folds\r":
                    return ActionTypes.Fold;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True for Fold, Raise and Call; Check, Bet and any unlisted value fall to the discard
        /// arm, fail the comparison with Call, and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRaiseGroup(this ActionTypes type) {
            return type switch
            {
                ActionTypes.Fold => true,
                ActionTypes.Raise => true,
                _ => type == ActionTypes.Call
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFoldOrCheck(this ActionTypes type) {
            return type == ActionTypes.Fold || type == ActionTypes.Check;
        }
    }
}
