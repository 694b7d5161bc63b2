// Stand-in for the HoldemHand library (HoldemHand.Hand): written for this project, only the hand-type evaluation ZenreVex uses.
using System;
using System.Collections.Generic;
using System.Numerics;

namespace HoldemHand
{
    /// <summary>
    /// Pocket cards and board given as text such as "As Kd" and "2c 3h 4s"; HandTypeValue is the
    /// best hand type that can be made from all the cards together.
    /// </summary>
    public class Hand
    {
        /// <summary>Ordered from weakest to strongest; None is the type of no cards.</summary>
        public enum HandTypes
        {
            None,
            HighCard,
            Pair,
            TwoPair,
            Trips,
            Straight,
            Flush,
            Boat,
            Quads,
            StrtFlush
        }

        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        public Hand(string pocket, string board)
        {
            PocketCards = pocket ?? string.Empty;
            Board = board ?? string.Empty;
            HandTypeValue = EvaluateType(PocketCards + " " + Board);
        }

        public string PocketCards { get; }

        public string Board { get; }

        public HandTypes HandTypeValue { get; }

        /// <summary>
        /// Evaluates cards written as rank and suit, e.g. "As Kd 2c 3h 4s" (spaces optional, "10"
        /// may stand for T). Throws ArgumentException for an unknown or repeated card.
        /// </summary>
        public static HandTypes EvaluateType(string cards)
        {
            var rankCounts = new int[13];
            var suitRanks = new int[4];
            foreach (var (rank, suit) in ParseCards(cards))
            {
                if ((suitRanks[suit] & (1 << rank)) != 0)
                {
                    throw new ArgumentException("The card " + Ranks[rank] + Suits[suit] + " appears twice.", nameof(cards));
                }
                suitRanks[suit] |= 1 << rank;
                rankCounts[rank]++;
            }

            int allRanks = 0, pairs = 0, trips = 0, quads = 0, cardCount = 0;
            for (int rank = 0; rank < 13; rank++)
            {
                cardCount += rankCounts[rank];
                if (rankCounts[rank] > 0)
                {
                    allRanks |= 1 << rank;
                }
                switch (rankCounts[rank])
                {
                    case 2: pairs++; break;
                    case 3: trips++; break;
                    case 4: quads++; break;
                }
            }

            if (cardCount == 0)
            {
                return HandTypes.None;
            }

            bool flush = false;
            foreach (var ranksOfSuit in suitRanks)
            {
                if (BitOperations.PopCount((uint)ranksOfSuit) >= 5)
                {
                    flush = true;
                    if (HasStraight(ranksOfSuit))
                    {
                        return HandTypes.StrtFlush;
                    }
                }
            }

            if (quads > 0)
            {
                return HandTypes.Quads;
            }
            if (trips > 1 || (trips == 1 && pairs > 0))
            {
                return HandTypes.Boat;
            }
            if (flush)
            {
                return HandTypes.Flush;
            }
            if (HasStraight(allRanks))
            {
                return HandTypes.Straight;
            }
            if (trips > 0)
            {
                return HandTypes.Trips;
            }
            if (pairs > 1)
            {
                return HandTypes.TwoPair;
            }
            return pairs == 1 ? HandTypes.Pair : HandTypes.HighCard;
        }

        /// <summary>
        /// Bit 0 of the mask is the deuce and bit 12 the ace. The ace is also put below the deuce so
        /// that A-2-3-4-5 counts.
        /// </summary>
        private static bool HasStraight(int rankMask)
        {
            int mask = (rankMask << 1) | ((rankMask >> 12) & 1);
            return (mask & (mask >> 1) & (mask >> 2) & (mask >> 3) & (mask >> 4)) != 0;
        }

        private static IEnumerable<(int Rank, int Suit)> ParseCards(string cards)
        {
            var text = (cards ?? string.Empty).Replace("10", "T");
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                int rank = i + 1 < text.Length ? Ranks.IndexOf(char.ToUpperInvariant(text[i])) : -1;
                int suit = rank >= 0 ? Suits.IndexOf(char.ToLowerInvariant(text[i + 1])) : -1;
                if (suit < 0)
                {
                    throw new ArgumentException("Cannot read a card at \"" + text.Substring(i) + "\".", nameof(cards));
                }
                yield return (rank, suit);
                i += 2;
            }
        }
    }
}
