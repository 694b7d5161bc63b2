using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Construction and hashing of Card (the parsing lives in Card.cs).
    /// </summary>
    public partial class Card
    {
        /// <summary>
        /// A card from its two-character text, rank then suit, e.g. "Ah" or "Td". Throws
        /// ArgumentException for any other text.
        /// </summary>
        public Card(string abbreviation)
        {
            if (abbreviation == null || abbreviation.Length != 2)
                throw new ArgumentException($"Can't read a card from \"{abbreviation}\"");

            int rank = abbreviation[0].ToCardRank();
            if (rank == 0)
                throw new ArgumentException($"Can't read a card from \"{abbreviation}\"");

            Init(rank, abbreviation[1].ToSuits(), abbreviation[0], abbreviation[1]);
        }

        public Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            Init(rank, suit, rankChar, suitChar);
        }

        private void Init(int rank, Suits suit, char rankChar, char suitChar)
        {
            Rank = rank;
            Suit = suit;
            RankAbbreviation = rankChar.ToString();
            Abbreviation = RankAbbreviation + suitChar;
        }

        public override bool Equals(object obj)
        {
            return obj is Card other && Equals(other);
        }

        /// <summary>
        /// Distinct for each of the 52 cards, so cards work as keys and in set operations.
        /// </summary>
        public override int GetHashCode()
        {
            return Rank * 4 + (int)Suit;
        }
    }
}
