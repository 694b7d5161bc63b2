using System;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The change between two points of a winnings graph over Period (see WinGraphPoint).
    /// </summary>
    public struct WinGraphVector
    {
        public TimeSpan Period;

        public int HandsCount;

        public double AmountWon;

        public double AmountWonAtSD;

        public double AmountWonWithoutSD;

        public double AllinEV;

        public double AmountWonInBB;

        public double AmountWonAtSDInBB;

        public double AmountWonWithoutSDInBB;

        public double AllinEVInBB;

        public TimeSpan TimePlayed;
    }
}
