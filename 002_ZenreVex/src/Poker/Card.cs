/*
 * Represents a playing card as a rank and a suit, with a text abbreviation. It offers three ways
 * to parse: one returns null on failure, and two bool-returning TryParse overloads take either two
 * characters or a two-character string. Equality compares only Rank and Suit, and ToString returns
 * the abbreviation.
 */
using Common;
using System;
using System.Linq;

namespace ZenreVex.Poker
{
    public partial class Card : IEquatable<Card>
    {
        public int Rank { get; private set; }
        public Suits Suit { get; private set; }
        public string Abbreviation { get; private set; }
        public string RankAbbreviation { get; private set; }

        /// <summary>
        /// Only a two-character string whose first character is a rank and whose second is a suit
        /// yields a card; any other length returns null.
        /// </summary>
        public static Card TryParse(string str)
        {
            switch (str.Length) {
                case 2:
                    if (str[0].IsCardRank() && str[1].IsCardSuit())
                        return new Card(str);
                    break;
                default:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// The abbreviation strings are not compared, so two cards with equal rank and suit are
        /// equal.
        /// </summary>
        public bool Equals(Card other)
        {
            return Rank == other.Rank && Suit == other.Suit;
        }

        public override string ToString()
        {
            return Abbreviation;
        }

        public static bool TryParse(char firstChar, char secondChar, out Card card)
        {
            // ToCardRank signals an unrecognised rank with 0, so a 0 fails the parse before the
            // suit is checked.
            int rank = firstChar.ToCardRank();
            if (rank == 0) {
                card = null;
                return false;
            }

            Suits? suit = secondChar.ToCardSuitOrNull();
            if (!suit.HasValue) {
                card = null;
                return false;
            }

            card = new Card(rank, suit.Value, firstChar, secondChar);
            return true;
        }

        public static bool TryParse(string str, out Card card)
        {
            if (str == null || str.Length != 2) {
                card = null;
                return false;
            }

            // The characters are checked against these literal sets, so matching is
            // case-sensitive: "As" passes, while "as" and "AS" fail.
            var ranks = "AKQJT98765432";
            var suits = "shdc";
            bool res = ranks.Contains(str[0].ToString()) && suits.Contains(str[1].ToString());

            if (res) {
                card = new Card(str);
                return true;
            } else {
                card = null;
                return false;
            }
        }
    }
}
