/*
 * Classifies the Hold'em draws that a hero's two hole cards make with a flop or turn board, and
 * fills one DrawEvaluationResult with flush, backdoor, ace-high flush, open-ended and gutshot
 * flags. Evaluate checks suits first, then ranks. It tries the hero's two ranks with every pair of
 * board ranks, then each unpaired hero rank with every three board ranks, and hands each four-rank
 * set to GetStraightDraw. GetStraightDraw asks the static GetStraightOuts how many ranks finish a
 * straight, then repeats the check with the ace counted as 1. Two gutshots with different outs are
 * reported as a straight draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Холдем схемы
    /// </summary>
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        List<Card> hero;
        List<Card> board;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DrawEvaluate_Holdem(List<Card> heroCards, List<Card> boardCards)
        {
            
            hero = heroCards;
            board = boardCards;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DrawEvaluationResult Evaluate()
        {
            DrawEvaluationResult result = default;

            // A full five-card board has no card left to come, so every flag stays at its default.
            if (board.Count >= 5)
                return result;

            var boardSuits = board.GetSuitStr();
            var suits = hero.GetSuitStr();

            if (hero.IsSuit())
            {
                // Both hero cards share one suit, so the board count of that suit decides: two
                // gives four to a flush, one gives three (backdoor). The ace flag is set for any
                // suited hand, whatever the count.
                int equalsSuitCount = boardSuits.CountOf(suits.First());
                if (equalsSuitCount == 2)
                    result.FlushDraw = true;
                else if (equalsSuitCount == 1) result.Backdoor = true;
                result.AhighInFDro = hero.SingleOrDefault(c => c.Rank == 14) != null;
            }
            else
            {
                foreach (var heroSuit in suits)
                {
                    // With unsuited cards only one hero card can help, so the board must already
                    // hold three of its suit, and the ace flag needs the ace of that same suit.
                    if (boardSuits.CountOf(heroSuit) == 3)
                    {
                        result.FlushDraw = true;
                        result.AhighInFDro = hero.SingleOrDefault(c => c.Rank == 14 && c.Suit.ToAbbreviation().Equals(heroSuit.ToString())) != null;
                    }
                }
            }

            var heroCards = hero.Select(card => card.Rank).ToList();
            var boardCards = board.Select(card => card.Rank).ToList();
            // Intersect yields distinct ranks, so this counts hero ranks that pair the board. If
            // both are paired, or a pocket pair made a set, the method returns before any straight
            // test.
            var intersection = boardCards.Intersect(heroCards).ToList();
            if (intersection.Count >= 2)
                return result;

            if (hero.IsPair() && intersection.Count == 1)
            {
                return result;
            }

            if (intersection.Count == 0)
            {
                int gutShotOut = 0;
                foreach (List<int> combo in boardCards.GetCombo(2))
                {
                    // Union drops repeats, so a pocket pair gives only three ranks and
                    // GetStraightOuts returns 0. Example: hero 9-8 on 7-6-2 gives the pair {7,6}
                    // and ranks 9,8,7,6, an open-ended draw, so the method returns at once.
                    DrawEvaluationResult draw = GetStraightDraw(combo.Union(heroCards).ToList());
                    if (!draw.StraightDraw)
                    {
                        if (!draw.Gutshot) continue;
                        // A second gutshot with a different out counts as a double gutshot.
                        // Example: hero 9-7 on J-8-5 gets out 10 from J,9,8,7 and out 6 from
                        // 9,8,7,5.
                        if (gutShotOut != 0 && gutShotOut != draw.GutshotOut)
                        {
                            result.StraightDraw = true;
                            return result;
                        }

                        gutShotOut = draw.GutshotOut;
                    }
                    else
                    {
                        result.StraightDraw = true;
                        result.Gutshot = false;
                        return result;
                    }
                }

                if (gutShotOut != 0)
                    result.Gutshot = true;
            }
            // One-card draws: each hero rank that does not pair the board is tried with the whole
            // flop or with each three-card subset of the turn. The out is shared across both hero
            // ranks, so two different outs from either card end the method with a straight draw.
            int heroGutShotOut = 0;
            foreach (int heroRank in heroCards.Where(card =>
                !intersection.Contains(card)))
            {
                foreach (List<int> combo in boardCards.GetCombo(3))
                {
                    DrawEvaluationResult draw = GetStraightDraw(combo.Union(new List<int>
                    {
                        heroRank
                    }).ToList());
                    // An open-ended draw here sets the flag but does not return, so later
                    // combinations still run.
                    if (draw.StraightDraw)
                    {
                        result.StraightDraw = true;
                        result.Gutshot = false;
                    }

                    if (!draw.Gutshot) continue;
                    if (heroGutShotOut != 0 && heroGutShotOut != draw.GutshotOut)
                    {
                        result.StraightDraw = true;
                        return result;
                    }

                    // Only the first out found is kept, and a repeat of the same out changes
                    // nothing.
                    if (heroGutShotOut != 0) continue;
                    heroGutShotOut = draw.GutshotOut;
                }

                if (heroGutShotOut != 0)
                    result.Gutshot = true;
            }

            return result;
        }

        /// <summary>
        /// Turns the outs count for four ranks into flags: 2 is open-ended, 1 is a gutshot with its
        /// out. An ace is tested again as rank 1 to catch wheel draws. The copy has no 14, so the
        /// recursion stops after one level. An open-ended low result replaces everything with a
        /// bare straight-draw result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DrawEvaluationResult GetStraightDraw(List<int> values)
        {
            var result = new DrawEvaluationResult();
            int gutShotOut=default;
            int outsNeeded = GetStraightOuts(values, out gutShotOut);
            if (outsNeeded == 2)
            {
                result.StraightDraw = true;
                result.Gutshot = false;
            }
            if (outsNeeded == 1)
            {
                result.Gutshot = true;
                result.GutshotOut = gutShotOut;
            }

            if (values.Contains(14))
            {
                var baickValues = values.ToList();
                baickValues.RemoveAll(el => el == 14);
                baickValues.Add(1);
                var basicStraightDrawResult = GetStraightDraw(baickValues);
                if (basicStraightDrawResult.StraightDraw)
                    return new DrawEvaluationResult { StraightDraw = true };
                if (basicStraightDrawResult.Gutshot)
                {
                    result.Gutshot = true;
                    result.GutshotOut = gutShotOut;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles exactly four distinct ranks (14 is the ace, 1 the low ace); any other input
        /// gives 0. It returns how many ranks finish a straight and puts the finishing rank in
        /// gutShoutOut when there is one. Four in a row is open-ended (2) unless an ace caps one
        /// end: J-Q-K-A needs only the 10, and A-2-3-4 with the ace as 1 needs only the 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetStraightOuts(List<int> values,out int gutShoutOut)
        {
            gutShoutOut = 0;
            if (!values.IsDistinct() || values.Count != 4)
                return 0;
            int min = 0, max = 0;
            values.GetMinMax(ref min, ref max);
            if (values.IsInARowForDistinct())
            {
                if (max != 14 && min != 1)
                    return 2;

                gutShoutOut = max == 14 ? 10 : 5;
                return 1;
            }

            int outsNeeded = default;
            // Each missing rank from one below the lowest up to the highest, kept within 1..14, is
            // added in turn; each one that makes five in a row is an out. Example: 5,6,8,9 gets 7.
            // The caller's list is changed and then restored on each pass.
            for (int i = min - 1; i <= max && i < 15 && i > 0; i++)
            {
                if (values.Contains(i))
                    continue;
                values.Add(i);
                if (values.IsInARowForDistinct())
                {
                    outsNeeded++;
                    gutShoutOut = i;
                }
                values.RemoveAt(values.Count - 1);
            }

            // With the ace high the loop misses wheel gaps, so sets like A-2-3-5 are checked here
            // and the missing wheel rank (4) becomes the out.
            if (outsNeeded == 0)
            {
                if (max == 14 && min <= 5)
                {
                    if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
                    {
                        gutShoutOut = new[] { 14, 2, 3, 4, 5 }.FirstOrDefault(x => !values.Contains(x));
                        return 1;
                    }

                    return 0;
                }

                return 0;
            }
            return outsNeeded;
        }
    }
}
