/*
 * Models a two-card starting hand. Construction orders the two cards into HighCard and LowCard by
 * rank and derives both the exact-card abbreviation and a rank-only shorthand with a suited or
 * offsuit marker. Parsing splits a four-character string into two cards through Card.TryParse,
 * while FromCards returns null if any card is null. GetPreflopCellNmb maps the hand to a cell of a
 * 13x13 starting-hand grid whose rows and columns run from high rank to low.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public partial class PocketCards : IEquatable<string>
    {
        public string AbbreviationAJo { get; private set; }
        public string AbbreviationAhJs { get; private set; }
        public Card HighCard { get; private set; }
        public Card LowCard { get; private set; }
        public List<Card> ListCards { get; private set; }

        public static PocketCards TryParse(string abbreviationAhJs)
        {
            Card cardFirst, cardSecond;

            // Only a four-character string is split into two two-character cards; a null from
            // either half makes the whole parse return null.
            switch (abbreviationAhJs.Length)
            {
                case 4:
                    cardFirst = Card.TryParse(abbreviationAhJs.Substring(0, 2));
                    cardSecond = Card.TryParse(abbreviationAhJs.Substring(2, 2));
                    if (cardFirst == null)
                        return null;
                    break;
                default:
                    return null;
            }

            if (cardSecond == null)
                return null;
            return new PocketCards(new[] { cardFirst, cardSecond });
        }

        public PocketCards(List<Card> listCards)
        {
            if (listCards == null)
                throw new ArgumentException("listCards is null");

            // Exactly two cards are required; any other count throws, including from FromCards.
            if (listCards.Count != 2)
                throw new ArgumentException(string.Format("Invalid amount of cards in listCards. Expected 2 but was \"{0}\"", listCards.Count));

            Init(listCards[0], listCards[1]);
        }

        public static PocketCards FromCards(params Card[] cards)
        {
            List<Card> listCards = new List<Card>();

            foreach (var card in cards) {
                // A null card makes the method return null instead of throwing.
                if (card == null)
                    return null;

                listCards.Add(card);
            }

            return new PocketCards(listCards);
        }

        private void Init(Card a, Card b)
        {
            // On equal ranks a becomes HighCard and b becomes LowCard, because the first test uses
            // >= and the second a strict <, so both never pick the same card.
            HighCard = a.Rank >= b.Rank ? a : b;
            LowCard = a.Rank < b.Rank ? a : b;
            AbbreviationAhJs = HighCard.Abbreviation + LowCard.Abbreviation;

            // Pairs get only the two rank letters, as in "AA"; other hands add "s" for the same
            // suit or "o" for different suits, as in "AKs".
            if (HighCard.Rank == LowCard.Rank) {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation;
            } else {
                if (HighCard.Suit == LowCard.Suit) {
                    AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "s";
                } else {
                    AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "o";
                }
            }

            ListCards = new List<Card>() { HighCard, LowCard };
        }

        public bool IsSuit()
        {
            return HighCard.Suit == LowCard.Suit;
        }

        public bool IsPair()
        {
            return HighCard.Rank == LowCard.Rank;
        }

        public int GetPreflopCellNmb()
        {
            if (IsPair()) {
                // Pairs sit on the diagonal: a rank of 14 gives index 0 and cell 0, and a rank of
                // 2 gives index 12 and cell 168.
                var pairIndex = 14 - HighCard.Rank;
                return 13 * pairIndex + pairIndex;
            }

            // Offsuit hands take the row from the low card and the column from the high card,
            // which places them below the diagonal; ranks 14 and 13 give 13*1+0 = 13.
            if (!IsSuit()) {
                return 13 * (14 - LowCard.Rank) + 14 - HighCard.Rank;
            }

            // Suited hands reverse that order and land above the diagonal: ranks 14 and 13 give
            // 13*0+1 = 1.
            return 13 * (14 - HighCard.Rank) + 14 - LowCard.Rank;
        }

        public bool Equals(string other)
        {
            // Either card order matches, so both "AhJs" and "JsAh" equal the same hand.
            return AbbreviationAhJs == other || (LowCard.Abbreviation + HighCard.Abbreviation) == other;
        }
        public override string ToString() { return AbbreviationAhJs; }
    }
}
