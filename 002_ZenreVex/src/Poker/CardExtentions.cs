/*
 * Converts text into poker values: rank abbreviations become numbers from 2 to 14, lowercase suit
 * letters become Suits, and strings of cards become card lists. GetCards splits its input into
 * two-character chunks for the Card constructor and wraps any failure. ReadCards and TryReadCards
 * instead pull cards one at a time from the parser's StringReader and report failure without
 * throwing. Nothing is shared between calls.
 */
using Common;
using ZenreVex.ParseAndProcess.Parsers;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class CardExtentions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this string rankAbbreviation)
        {
            // Matching is exact and case-sensitive, so "t" or " A" falls through to the exception.
            // Ace is high at 14, and "T" stands for ten.
            switch (rankAbbreviation)
            {
                case "7":
                    return 7;
                case "8":
                    return 8;
                case "9":
                    return 9;
                case "T":
                    return 10;
                case "J":
                    return 11;
                case "Q":
                    return 12;
                case "K":
                    return 13;
                case "A":
                    return 14;
                case "6":
                    return 6;
                case "5":
                    return 5;
                case "4":
                    return 4;
                case "3":
                    return 3;
                case "2":
                    return 2;
            }

            throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
        }

        /// <summary>
        /// The char version differs from the string version: it returns 0 for an unknown character
        /// instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this char abbreviationChar)
        {
            if (abbreviationChar == 'K')
                return 13;

            if (abbreviationChar == 'Q')
                return 12;

            if (abbreviationChar == 'J')
                return 11;

            if (abbreviationChar == 'T')
                return 10;

            // The two nested checks accept only the digits 2 to 9. Such a digit maps to its
            // numeric value, so '7' - '0' gives 7.
            if ('2' <= abbreviationChar)
                if (abbreviationChar <= '9')
            {
                return abbreviationChar - '0';
            }

            if (abbreviationChar == 'A')
                return 14;                

            return 0;
        }

        /// <summary>
        /// Only lowercase suit letters are recognised. Uppercase or any other character yields null
        /// rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits? ToCardSuitOrNull(this char suitChar)
        {
            if (suitChar == 'c')
                return Suits.Clubs;

            if (suitChar == 'h')
                return Suits.Hearts;

            if (suitChar == 's')
                return Suits.Spades;

            if (suitChar == 'd')
                return Suits.Diamonds;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Card> GetCards(this string str)
        {
            List<Card> cards = new List<Card>();

            try
            {
                // Stepping by two takes each card as one two-character chunk, such as "Ah". An
                // odd-length string makes the final Substring throw, which surfaces as the
                // ArgumentException below.
                for (int i = 0; i < str.Length; i += 2)
                {
                    cards.Add(new Card(str.Substring(i, 2)));
                }
            }
            catch (Exception e)
            {
                // The original exception, whether from Substring or from the Card constructor, is
                // kept as the inner exception.
                throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", str), e);
            }

            return cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Card> ReadCards(this string str)
        {
            List<Card> cards = null;

            // A failed read returns null rather than the partially filled list.
            if (TryReadCards(str, out cards))
                return cards;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryReadCards(this string str, out List<Card> cards)
        {
            StringReader reader = new StringReader(str);

            cards = new List<Card>();

            // The loop expects one card per two characters, so "AhKd" asks the reader for two
            // cards.
            for (var i = 0; i < str.Length/2; i++)
            {
                var card = reader.ReadCard();

                // Reading stops at the first card the reader cannot produce. The out list then
                // holds only the cards read before it.
                if (card == null)
                    return false;

                cards.Add(card);
            }

            return true;
        }        
    }
}
