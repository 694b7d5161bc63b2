/*
 * Precomputes, for each player of one hand, bit masks of hand value on the flop, turn and river
 * plus the board masks for each street. It then checks those masks against hand-strength filters.
 * A filter is a HandStrengthProxy: a boolean expression whose keys name HandStrengthCardCell
 * masks. Each cell is tested against the player's HandHsMask, and the expression is evaluated with
 * the results put in place of its keys. HitsCase gives a single yes/no, while CheckHandForFilter
 * also yields Opp, a looser match that a cell can pass on the board masks alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Model;
using Microsoft.ApplicationInsights;

namespace ZenreVex
{
    public class HandAnylizerHs
    {
        /// <summary>
        /// Keyed by nickname; if a nickname repeats, the last player's masks are kept.
        /// </summary>
        private readonly Dictionary<string, HandHsMask> handMasks;

        /// <summary>
        /// Works out every player's hand values on each street of the hand and the board masks.
        /// </summary>
        public HandAnylizerHs(Hand hand)
        {
            handMasks = new Dictionary<string, HandHsMask>();

            // A hand with no board text gets an empty card list instead of a parse.
            var board = new Board(string.IsNullOrEmpty(hand.Board) ? new List<Card>() : hand.Board.GetCards());
            var flopBoardMask = BoardToMaskConverter.GetFlopMask(board);
            var turnBoardMask = BoardToMaskConverter.GetTurnMask(board);
            var riverBoardMask = BoardToMaskConverter.GetRiverMask(board);

            foreach (var player in hand.Players)
            {
                handMasks[player.Nickname] = new HandHsMask
                {
                    FlopHandValueMask = GetHandValues(Streets.Flop, player, board),
                    TurnHandValueMask = GetHandValues(Streets.Turn, player, board),
                    RiverHandValueMask = GetHandValues(Streets.River, player, board),
                    FlopBoardMask = flopBoardMask,
                    TurnBoardMask = turnBoardMask,
                    RiverBoardMask = riverBoardMask
                };
            }
        }

        #region Check in filter cell

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HitCaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            // The dictionary indexer throws KeyNotFoundException for a nickname not in the hand,
            // unlike HitsCase.
            var HandMask = handMasks[nickname];
            return Compare(hsProxy, HandMask); 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            HandHsMask HandMask;
            // For a player absent from the hand, any non-empty expression counts as hit and an
            // empty one as not hit.
            if (!handMasks.TryGetValue(nickname, out HandMask))
                return hsProxy.Exression != String.Empty;
            return HitCase(hsProxy, handMasks[nickname]); 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private HandValues GetHandValues(Streets street, PlayerInHand player, Board board)
        {
            // Unknown hole cards give NoValues for the street instead of an evaluation.
            if (!player.IsCardsKnown)
            {
                return HandValues.NoValues;
            }

            return HandValueEvaluator.GetHandValueMask(player.PocketCards.ListCards, board, street);
        }

        #region CompareWith

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HitCaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // Two copies of the expression are rewritten: path with each cell's Case and single
            // with each cell's Opp. A negated cell that requires a board hit and has Opp true
            // becomes False. Any other negated cell becomes !True, turned into True below, or
            // stays !False, which is also true. So such negations never block Opp.
            var path = hsProxy.Exression;
            var single = hsProxy.Exression;
            foreach (var cell in hsProxy.Cells)
            {
                var case_ = Compare(cell.Value, handMask);
                path = path.Replace(cell.Key, case_.Case.ToString());

                if (cell.Value.RequiresBoardHit && single.Contains("!" + cell.Key) && case_.Opp)
                {
                    single = single.Replace("!" + cell.Key, false.ToString());
                    continue;
                }
                single = single.Replace(cell.Key, case_.Opp.ToString());
            }

            // Example: "c1 and !c2" with both Opp values true and c2 not requiring the board
            // becomes "True and !True", then "True and True".
            single = single.Replace("!True", true.ToString());

            var Case = HandStrengthExpressionHelper.Evaluate(path);
            HitCaseOpp InCase = new HitCaseOpp();
            InCase.Case = Case;
            InCase.Opp = Case || HandStrengthExpressionHelper.Evaluate(single);
            return InCase;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // An empty expression means there are no hand-strength conditions, so it always
            // matches. A lone key skips the text rewrite.
            var path = hsProxy.Exression;
            if (string.IsNullOrEmpty(path))
                return true;
            if (hsProxy.IsSingleCellExpression)
            {
                var KeyValuePair = hsProxy.Cells.First();
               
                return HitCase(KeyValuePair.Value, handMask);
            }

            foreach (var cell in hsProxy.Cells)
            {
                var Eval = HitCase(cell.Value, handMask);
                // Keys are replaced as plain substrings, and the True/False text is evaluated by
                // HandStrengthExpressionHelper.
                path = path.Replace(cell.Key, Eval.ToString());
            }

            return HandStrengthExpressionHelper.Evaluate(path);
        }

        /// <summary>
        /// On each street where the cell names hand values, the player's mask must share at least
        /// one bit with it, so any one listed value suffices. Streets set to NoValues in the cell
        /// are not checked. CompareBoard then has the final say.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            if ((filterCellMask.FlopHandValueMask != HandValues.NoValues &&
                    (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0)
                || (filterCellMask.TurnHandValueMask != HandValues.NoValues &&
                    (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0)
                || (filterCellMask.RiverHandValueMask != HandValues.NoValues &&
                    (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0))
                return false;

            return CompareBoard(filterCellMask, handMask);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HitCaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Case is the same test as HitCase for a single cell.
            bool result;
            HitCaseOpp outc = new HitCaseOpp();
            if ((filterCellMask.FlopHandValueMask != HandValues.NoValues &&
                 (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0)
                || (filterCellMask.TurnHandValueMask != HandValues.NoValues &&
                    (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0)
                || (filterCellMask.RiverHandValueMask != HandValues.NoValues &&
                    (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0)
               )
            {
                result = false;
            }
            else
            {
                result = CompareBoard(filterCellMask, handMask);
            }

            outc.Case = result;
            // Opp also passes when the board masks match and either the cell names no hand value
            // or the player's flop value mask is above NoValues. Unknown hole cards never give
            // such a mask, so only players with known cards can meet Opp on board texture alone.
            outc.Opp = result ||
                       ((filterCellMask.FlopHandValueMask == HandValues.NoValues &&
                         filterCellMask.TurnHandValueMask == HandValues.NoValues &&
                         filterCellMask.RiverHandValueMask == HandValues.NoValues) ||
                        handMask.FlopHandValueMask > HandValues.NoValues)
                       && CompareBoard(filterCellMask, handMask);       // Does the filter have to hit the board?
            return outc;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Does the value hit the board?
            if (filterCellMask.FlopBoardMask != 0 && (handMask.FlopBoardMask & filterCellMask.FlopBoardMask) <= 0)
                return false;
            if (filterCellMask.TurnBoardMask != 0 && (handMask.TurnBoardMask & filterCellMask.TurnBoardMask) <= 0)
                return false;
            if ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) > 0)
                return true;

            return filterCellMask.RiverBoardMask == RiverBoard.None;
        }

        #endregion Check on filter

        #endregion Check on filter
    }

    /// <summary>
    /// A hand-strength filter ready for checking: a boolean expression over cell keys (e.g.
    /// "c1 and !c2") and the cell behind each key. Checking puts True or False in place of each
    /// key and evaluates the expression.
    /// </summary>
    public class HandStrengthProxy
    {
        /// <summary>
        /// A null expression or cell map becomes empty, so no other member sees null.
        /// </summary>
        public HandStrengthProxy(string expression, Dictionary<string, HandStrengthCardCell> cells)
        {
            Exression = expression ?? string.Empty;
            Cells = cells ?? new Dictionary<string, HandStrengthCardCell>();
        }

        /// <summary>
        /// The expression; empty for a filter without hand-strength conditions.
        /// </summary>
        public string Exression { get; }

        /// <summary>
        /// Maps each key of the expression to the cell whose result replaces it.
        /// </summary>
        public Dictionary<string, HandStrengthCardCell> Cells { get; }

        /// <summary>
        /// The expression is one cell's key alone, so the cell's result is the expression's.
        /// </summary>
        public bool IsSingleCellExpression => Cells.Count == 1 && Exression.Trim() == Cells.Keys.First();
    }
}
