/*
 * Maps card suits to and from their one-letter lowercase codes c, d, h and s, with ToSuits
 * accepting either a string or a char. Each direction throws ArgumentException on a value it does
 * not list.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker {
    public static class SuitsExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbreviation(this Suits suit) {
            switch (suit) {
                case Suits.Clubs:
                    return "c";
                case Suits.Diamonds:
                    return "d";
                case Suits.Hearts:
                    return "h";
                case Suits.Spades:
                    return "s";
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "H", "hh" or a string with spaces throws; the
        /// message quotes the rejected text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits ToSuits(this string abbreviation) {
            switch (abbreviation) {
                case "h":
                    return Suits.Hearts;
                case "s":
                    return Suits.Spades;
                case "c":
                    return Suits.Clubs;
                case "d":
                    return Suits.Diamonds;
            }

            throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
        }

        /// <summary>
        /// Uses the same table as the string overload, for callers holding a single character; an
        /// uppercase letter such as 'S' throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits ToSuits(this char abbreviation) {
            switch (abbreviation) {
                case 'h':
                    return Suits.Hearts;
                case 's':
                    return Suits.Spades;
                case 'c':
                    return Suits.Clubs;
                case 'd':
                    return Suits.Diamonds;
            }

            throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
        }
    }
}
