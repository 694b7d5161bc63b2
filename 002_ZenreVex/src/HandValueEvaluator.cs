/*
 * Classifies a Hold'em hero hand against the board on one street into a combined HandValues flag
 * mask. GetHandValueMask builds the hero's best five-card hand and rates the board on its own. It
 * then runs three helpers: a draw evaluator, HightCardEvaluate for holdings with no pair of their
 * own, and PairEvaluate for the pair class and kicker rank. Each flag condition is tested on its
 * own and the results are ORed together, so several flags can be set at once. IsTwoPair is a
 * separate static check that uses only which hero cards appear in a best-five list.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{

    /// <summary>
    /// Holds no state; both members are static and work only on their arguments.
    /// </summary>
    public class HandValueEvaluator
    {
        /// <summary>
        /// Returns zero for a street with no board cards. Later steps index herocards[0] and [1],
        /// so the hero list is expected to hold two hole cards.
        /// </summary>
        public static HandValues GetHandValueMask(List<Card> herocards, Board board, Streets street)
        {
            PokerHand pokerHand, boardHand;
            PokerHands bestHandType;
            List<Card> cardsInPocket;
            DrawEvaluationResult drawEvaluationResult;
            HighCardEvalRes highCardEval;
            bool isPair;
            PairTypes pairType;
            int pairKickerIndex;
            bool noPair;

            if (board.IsEmptyOnStreet(street))
                return 0;
            List<Card> boardcards = board.GetCardsOnStreet(street).ToList();
            
            // Union drops duplicate cards, so a card present in both lists counts once; GetBest5
            // then picks the strongest five of the combined cards.
            pokerHand = PokerHandEvaluator.GetBest5(new List<Card>(boardcards.Union(herocards).ToList()));
            // The board is rated on its own so the helpers can tell what the hero adds beyond what
            // the board already makes.
            boardHand = PokerHandEvaluator.Evaluate(boardcards);
            bestHandType = pokerHand.Type;
            // These are the hole cards that actually play in the best five. Zero means the board
            // plays and the hero holds nothing of their own.
            cardsInPocket = herocards.Intersect(pokerHand.Cards).ToList();

            // The draw evaluator gets the raw hole and board cards, not the best-five hand.
            drawEvaluationResult = new DrawEvaluate_Holdem(herocards, boardcards).Evaluate();
            highCardEval = new HightCardEvaluate(herocards, pokerHand, boardHand).Evaluate();

            PairEvalRes pairEval = new PairEvaluate(herocards, pokerHand, boardHand).GetPairType();
            isPair = pairEval.IsPair;
            pairType = pairEval.PairType;
            pairKickerIndex = pairEval.KickerIndex;

            // No-pair holds both when the high-card helper reports a high card and when neither
            // hole card plays.
            noPair = highCardEval.IsHighCard || cardsInPocket.Count == 0;
            // These boards are treated as already the nuts for everyone: quads with an ace kicker,
            // quad aces with a king, an ace-high straight flush, or an ace-high straight when none
            // of the river flush-board properties is set. They return one flag and skip all other
            // classification.
            if (
                (boardHand.Type == PokerHands.Quads && boardHand.SecondCardNmb == 14)
                || (boardHand.Type == PokerHands.Quads && (boardHand.TopCardNmb == 14) && (boardHand.SecondCardNmb == 13))
                || (boardHand.Type == PokerHands.StraightFlush && boardHand.TopCardNmb == 14) ||
                (boardHand.Type == PokerHands.Straight && boardHand.TopCardNmb == 14 && !(board.IsRiverBoard3f || board.IsRiverBoard4f || board.IsRiverBoard5f))
                )
            {
                return HandValues.FullHouseOrQuads;
            }

            // Each term adds its flag only when its own condition holds. For example, top pair
            // with a flush draw gives Pair_top, a kicker flag, StrongDraw and FlushDraw. The draw
            // flags are gated by LessThen, so a hand that already made a flush or straight does
            // not also report that draw.
            return
                ((highCardEval.IsHighCard || cardsInPocket.Count == 0)                                                       ? HandValues.HighCard_a      : 0) |
                ((noPair && highCardEval.IsHighCard && highCardEval.HighCard.Rank == 14)                                                      ? HandValues.HighCard_K      : 0) |
                ((noPair && highCardEval.IsHighCard && highCardEval.HighCard.Rank == 13)                                                      ? HandValues.HighCard_Q      : 0) |
                ((noPair && highCardEval.IsHighCard && highCardEval.HighCard.Rank == 12)                                                      ? HandValues.HighCard_J      : 0) |
                ((noPair && highCardEval.IsHighCard && highCardEval.HighCard.Rank < 12)                                                       ? HandValues.HighCard_low    : 0) |

                ((noPair && highCardEval.TwoOvercards)                                                 ? HandValues.HighCard_2over  : 0) |
                ((noPair && highCardEval.OneOvercards)                                                 ? HandValues.HighCard_1over  : 0) |
                ((noPair && highCardEval.NoOvercards)                                                  ? HandValues.HighCard_noover : 0) |

                ((isPair && pairType == PairTypes.TopPair)                                   ? HandValues.Pair_top        : 0) |
                ((isPair && pairType == PairTypes.MiddlePair)                                ? HandValues.Pair_middle     : 0) |
                ((isPair && pairType == PairTypes.LowPair)                                   ? HandValues.Pair_low        : 0) |

                ((isPair && pairType == PairTypes.TopPair && pairKickerIndex == 1)           ? HandValues.Top1Kick        : 0) |
                ((isPair && pairType == PairTypes.TopPair && pairKickerIndex == 2)           ? HandValues.Top2Kick        : 0) |
                ((isPair && pairType == PairTypes.TopPair && pairKickerIndex >= 3)           ? HandValues.Top3Kick        : 0) |
                ((isPair && pairType == PairTypes.MiddlePair && pairKickerIndex == 1)        ? HandValues.Middle1Kick     : 0) |

                ((isPair && pairType == PairTypes.PocketMiddlePair)                          ? HandValues.PocketMidPair   : 0) |
                ((isPair && pairType == PairTypes.PocketLowPair)                             ? HandValues.PocketLowPair   : 0) |
                ((isPair && pairType == PairTypes.OverPair)                                 ? HandValues.OverPair   : 0) |

                ((bestHandType == PokerHands.TwoPairs && (!noPair &&!isPair)) ? HandValues.Pair_two_overStrength : 0) |


                ((bestHandType == PokerHands.ThreeOfAKind && (!noPair && !isPair) && herocards[0].Rank != herocards[1].Rank) ? HandValues.Set_over     : 0) |
                ((bestHandType == PokerHands.ThreeOfAKind && herocards[0].Rank == herocards[1].Rank) ?
                HandValues.SetMid : 0) |


                ((bestHandType == PokerHands.Straight && cardsInPocket.Count > 0)          ? HandValues.Straight        : 0) |
                ((bestHandType == PokerHands.Flush && cardsInPocket.Count > 0)             ? HandValues.Flush           : 0) |
                // ---> strength spots
                (((bestHandType == PokerHands.Quads || bestHandType == PokerHands.FullHouse || bestHandType == PokerHands.StraightFlush) &&
                (cardsInPocket.Count > 0 && !isPair && !noPair))                                                ? HandValues.StrongSpot      : 0) |

                // ---> draws
                (((drawEvaluationResult.FlushDraw || drawEvaluationResult.StraightDraw) & isPair)   ? HandValues.StrongDraw        : 0) |
                ((drawEvaluationResult.FlushDraw && ((drawEvaluationResult.Gutshot || drawEvaluationResult.StraightDraw) && !isPair))    ? HandValues.Draw_2over      : 0) |
                ((bestHandType.LessThen(PokerHands.Flush) && drawEvaluationResult.FlushDraw)         ? HandValues.FlushDraw       : 0) |
                ((bestHandType.LessThen(PokerHands.Straight) && drawEvaluationResult.StraightDraw)   ? HandValues.StraightDraw    : 0) |
                ((bestHandType.LessThen(PokerHands.Flush) 
                    && drawEvaluationResult.FlushDraw 
                    && drawEvaluationResult.AhighInFDro)                                            ? HandValues.AhighInFDro     : 0) |


                ((bestHandType.LessThen(PokerHands.Flush) && drawEvaluationResult.Backdoor)          ? HandValues.BackdoorFD      : 0) |

                ((bestHandType.LessThen(PokerHands.Straight) && drawEvaluationResult.Gutshot)        ? HandValues.Gutshot         : 0)



                ;
        }

        /// <summary>
        /// Returns true if hero has exactly two pair
        /// </summary>
        /// <param name="heroCards"></param>
        /// <param name="best5cards"></param>
        /// <param name="hasPair"></param>
        /// <param name="hasAir"></param>
        /// <returns></returns>
        public static bool IsTwoPair(List<Card> heroCards, List<Card> best5cards, out bool hasPair, out bool hasAir)
        {
            // The defaults describe a hand with no hole card in play; each branch below overwrites
            // only what changes.
            hasAir = true;
            hasPair = false;

            // Intersect keeps the order of best5cards, so cardsInPocket follows the best-hand
            // ordering.
            List<Card> cardsInPocket = best5cards.Intersect(heroCards).ToList();

            //No pair
            if (cardsInPocket.Count == 0)
                return false;

            //Hero has pair but board is pair too
            if (cardsInPocket.Count == 1)
            {
                // Only the last position of best5cards is compared; a hole card there leaves both
                // outputs at their defaults.
                if (cardsInPocket.First() == best5cards.Last()) // e.g. best hand = [7, 2, 2, 10, 13] and heroCards = [A, 10]
                    return false;

                //Hero has middle or top pair
                hasPair = true;
                hasAir = false;
                return false;
            }

            //Hero has exactly two pair
            hasAir = false;
            // Both hole cards play. A match between the last hero card and the last best-five card
            // sets hasPair and returns false; otherwise the method returns true.
            if (heroCards.Last() == best5cards.Last()) // e.g. [7, 2, 2, 10, 2] & [A, 10]
            {
                hasPair = true;
                return false;
            }

            //Hero has set
            return true;
        }
    }



    /// <summary>
    /// Decides whether the hero holds only a high card. If so, it also records the best playing
    /// hole card and how many hole cards outrank the board's top card. Evaluate returns the fresh,
    /// unset result from every early exit, whenever a hole card already makes or shares a made
    /// hand.
    /// </summary>
    public class HightCardEvaluate : IHightCardEvaluate
    {
        const int LOW_HIGH_CARD = 10;

        private readonly PokerHand pokerHand;
        private readonly PokerHand boardHand;
        private readonly List<Card> heroCards;

        public HightCardEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            this.pokerHand = pokerHand;
            this.boardHand = boardHand;
            this.heroCards = heroCards;
        }

        public HighCardEvalRes Evaluate()
        {
            HighCardEvalRes res = new HighCardEvalRes();

            // The top board rank is the baseline for the overcard count at the end.
            int highCardOnBoard = boardHand.Cards.Max(c => c.Rank);
            List<Card> cardsInPocket = heroCards.Intersect(pokerHand.Cards).ToList();

            // The board plays, so no high card is reported.
            if (cardsInPocket.Count == 0)
            {
                return res;
            }

            // A straight or better made with a hole card counts as a made hand. Quads and
            // full-house boards are the exception, because there the board supplies the strength
            // and only the kicker can matter.
            if (pokerHand.Type.MoreOrEqualThen(PokerHands.Straight) && boardHand.Type != PokerHands.Quads
                && boardHand.Type != PokerHands.FullHouse && cardsInPocket.Count > 0)
                return res;

            // On quads, only kicker ranks decide. With an ace kicker, or with quad aces and a
            // king, no hole card can improve the hand, so no high card is reported.
            if (boardHand.Type == PokerHands.Quads)
            {
                //Above fails if we have eg 2 over pair on quad K board, e.g. A2 on KKKKT board.
                if (boardHand.SecondCardNmb == 14 || (boardHand.TopCardNmb == 14 && boardHand.SecondCardNmb == 13))
                    return res;
            }

            if (boardHand.Type == PokerHands.FullHouse)
            {
                // On a full-house board, the hero leaves the high-card class with quads, or with a
                // playing hole card of the hand's top rank.
                if (pokerHand.Type == PokerHands.Quads || cardsInPocket.Any(HighCardInPocket))
                {
                    return res;
                }
            }

            // A hole card that supplies the pair or trips rank means a made hand. Otherwise the
            // pair comes from the board and the hole cards are only kickers; for example, A9 on
            // KK7 still counts as ace-high.
            if (pokerHand.Type == PokerHands.ThreeOfAKind || pokerHand.Type == PokerHands.Pair)
            {
                if (cardsInPocket.ContainsCardNumber(pokerHand.TopCardNmb))
                    return res;
            }

            if (pokerHand.Type == PokerHands.TwoPairs)
            {
                //Hero makes one of the two pairs, so doesn't have a hc.
                if (cardsInPocket.ContainsCardNumber(pokerHand.TopCardNmb)
                    || cardsInPocket.ContainsCardNumber(pokerHand.SecondCardNmb))
                {
                    return res;
                }
            }

            res.IsHighCard = true;
            // This is the highest-ranked hole card among those that play.
            res.HighCard = cardsInPocket.WithMaxValue(c => c.Rank);

            // Both hole cards are compared with the board's top rank, even one that does not play.
            // For example, A9 on K72 gives OneOvercards, since only 14 exceeds 13.
            if (heroCards[0].Rank > highCardOnBoard && heroCards[1].Rank > highCardOnBoard)
                res.TwoOvercards = true;
            else if (heroCards.Max(card => card.Rank) > highCardOnBoard)
                res.OneOvercards = true;
            else
                res.NoOvercards = true;

            return res;
        }

        /// <summary>
        /// Used with Any in the full-house board check; it matches a hole card of the same rank as
        /// the hand's top card.
        /// </summary>
        private bool HighCardInPocket(Card a)
        {
            return a.Rank == pokerHand.TopCardNmb;
        }
    }

    /// <summary>
    /// Classifies a hero pair as top, middle or low relative to the board's distinct ranks (over,
    /// pocket middle or pocket low for pocket pairs) and ranks its kicker. GetPairType returns a
    /// fresh, unset result whenever the hero's own pair is not what the hand is about.
    /// </summary>
    public class PairEvaluate : IPairEvaluate
    {
        private readonly List<Card> heroCards;
        private readonly PokerHand pokerHand;
        private readonly PokerHand boardHand;
        private readonly PokerHand rawPokerHand;

        public PairEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            this.heroCards = heroCards;
            this.pokerHand = pokerHand;
            this.boardHand = boardHand;
        }

        public PairEvalRes GetPairType()
        {
            PairEvalRes res = new PairEvalRes();
            List<Card> cardsInPocket;
            bool isPocketPair = false;
            PokerHand evaluatedHand;

            // Board hands at straight rank or above end here, except a full house, which continues
            // so that pocket pairs can still be classified.
            if (boardHand.Type.MoreOrEqualThen(PokerHands.Straight) && boardHand.Type != PokerHands.FullHouse)
                return res;

            // Only a pair, two pair, or a full house built with a pocket pair go on.
            if (pokerHand.Type != PokerHands.Pair && pokerHand.Type != PokerHands.TwoPairs)
            {
                if (pokerHand.Type != PokerHands.FullHouse || !heroCards.IsPair())
                    return res;
            }

            cardsInPocket = heroCards.Intersect(pokerHand.Cards.ToList()).ToList();

            if (cardsInPocket.Count == 0)
                return res;

            isPocketPair = cardsInPocket.IsPair();

            // With two pairs on the board, hole cards below the lower board pair add nothing. An
            // example is board pairs K and 8 with a 5 as the highest playing hole card.
            if (boardHand.Type == PokerHands.TwoPairs && boardHand.SecondCardNmb > cardsInPocket.Max(c => c.Rank))
                return res; //two pairs on board above hero's cards

            evaluatedHand = pokerHand;
            // On a paired board, the board is reduced by SelectDistictCards and rerated together
            // with the playing hole cards, so that a board pair alone does not count as the hero's
            // pair.
            if (boardHand.Type.MoreOrEqualThen(PokerHands.Pair))
            {
                evaluatedHand = PokerHandEvaluator.Evaluate(boardHand.Cards.SelectDistictCards().Union(cardsInPocket).ToList());
            }
            else if (pokerHand.Type.MoreOrEqualThen(PokerHands.TwoPairs))
            {
                // Two pair on an unpaired board means each hole card pairs a board card, which is
                // not reported as a single pair.
                return res;
            }

            // The rerating can also produce trips or two pair, and neither is reported as a pair.
            if (evaluatedHand.Type != PokerHands.Pair)
                return res;


            res.IsPair = true;
            res.PairType = GetPairTypeInMask(evaluatedHand, isPocketPair);
            // Pocket pairs take kicker index 1; every other pair gets its rank from
            // GetPairHeroKicker.
            res.KickerIndex = isPocketPair ? 1 : GetPairHeroKicker(evaluatedHand, cardsInPocket);

            // A full house made with a pocket pair is also forced to kicker index 1.
            if (pokerHand.Type == PokerHands.FullHouse)
                res.KickerIndex = 1;

            return res;
        }


        /// <summary>
        /// Determines the pair type relative to the distinct board card values
        /// </summary>
        /// <param name="pokerHand"></param>
        /// <param name="isPocketPair"></param>
        /// <returns></returns>
        private PairTypes GetPairTypeInMask(PokerHand pokerHand, bool isPocketPair)
        {
            // These are the distinct board ranks, and the first two act as the high and second
            // board rank. A board with one distinct rank gives a second value of 0, so any pair
            // below it falls into the middle class.
            List<int> oldBoardPairs = boardHand.Cards.GetCardValuesSorted().Distinct().ToList();
            int highBoardPair = oldBoardPairs.ElementAt(0);
            int secnBoardPair = oldBoardPairs.Count > 1 ? oldBoardPairs.ElementAt(1) : 0;

            // Example with board ranks ordered K, 8, 3: a hero K pairs at 13 >= 13, giving
            // TopPair. A hero QQ pairs at 12, which is below 13 but at least 8, giving
            // PocketMiddlePair.
            if (pokerHand.TopCardNmb >= highBoardPair)
                return isPocketPair ? PairTypes.OverPair : PairTypes.TopPair;

            if (pokerHand.TopCardNmb >= secnBoardPair)
                return isPocketPair ? PairTypes.PocketMiddlePair : PairTypes.MiddlePair;

            return isPocketPair ? PairTypes.PocketLowPair : PairTypes.LowPair;
        }

        /// <summary>
        /// The kicker index is 1 plus the number of ranks missing from the five-card hand that
        /// outrank the hero's kicker. An index of 1 means no better kicker is possible.
        /// </summary>
        private int GetPairHeroKicker(PokerHand pokerHand, List<Card> heroCardsInHand)
        {
            // The kicker is the first playing hole card that is not of the pair rank. If there is
            // none, the hand's second rank is used instead.
            int kickerNumber = (heroCardsInHand.FirstOrDefault(c => c.Rank != pokerHand.TopCardNmb)?.Rank)
                ?? pokerHand.SecondCardNmb;

            List<int> holdemKickersRaw = new List<int>
            { pokerHand.TopCardNmb, pokerHand.SecondCardNmb, pokerHand.ThirdCardNmb,
            pokerHand.FourthCardNmb, pokerHand.FifthCardNmb };


            // The kicker's own rank is removed from the hand list so that Except keeps it and
            // IndexOf can find it.
            if (holdemKickersRaw.Contains(kickerNumber))
                holdemKickersRaw.RemoveAll(x => x == kickerNumber);


            // Example: board K-8-3 with hero KQ. The hand ranks 13,13,12,8,3 become 13,13,8,3,
            // which leaves 14,12,11 and so on. Rank 12 sits at index 1, giving 2, which maps to
            // Top2Kick. An ace kicker would give 1.
            return new List<int> { 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }.Except(holdemKickersRaw).ToList().IndexOf(kickerNumber) + 1;
        }
    }
}
