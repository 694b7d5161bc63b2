/*
 * Converts hand categories from the HoldemHand evaluator's HandTypes enum into the application's
 * own PokerHands enum, as an extension method with one case per category.
 */
using ZenreVex.Poker;
using System;

namespace ZenreVex
{
    public static class HoldemHandExtentions
    {
        public static PokerHands ToPokerHands(this HoldemHand.Hand.HandTypes hhtype)
        {
            switch (hhtype)
            {
                case HoldemHand.Hand.HandTypes.Flush:
                    return PokerHands.Flush;
                case HoldemHand.Hand.HandTypes.Quads:
                    return PokerHands.Quads;
                // The evaluator's names differ from the application's here and below: Boat becomes
                // FullHouse, StrtFlush becomes StraightFlush, Trips becomes ThreeOfAKind.
                case HoldemHand.Hand.HandTypes.Boat:
                    return PokerHands.FullHouse;
                case HoldemHand.Hand.HandTypes.HighCard:
                    return PokerHands.HighCard;
                case HoldemHand.Hand.HandTypes.Pair:
                    return PokerHands.Pair;
                case HoldemHand.Hand.HandTypes.Straight:
                    return PokerHands.Straight;
                case HoldemHand.Hand.HandTypes.StrtFlush:
                    return PokerHands.StraightFlush;
                case HoldemHand.Hand.HandTypes.Trips:
                    return PokerHands.ThreeOfAKind;
                case HoldemHand.Hand.HandTypes.TwoPair:
                    return PokerHands.TwoPairs;
                // None and any undeclared enum value throw an ArgumentException with no message,
                // so callers must pass the type of an already evaluated hand.
                case HoldemHand.Hand.HandTypes.None:
                default:
                    throw new ArgumentException();
            }
        }
    }
}
