using System;
using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where one seat of a theme's layout draws its parts, as fractions of the replayer size.
    /// </summary>
    [Serializable]
    public class ReplayerSeatPositionData
    {
        public int TableSize;
        public int SeatIndex;
        public bool IsBetAmountToTheLeftOfChips;

        public Point SeatPosition;
        public Point HiddenHoldemCard1;
        public Point HiddenHoldemCard2;
        public Point ShownHoldemCard1;
        public Point ShownHoldemCard2;
        public Point ChipsLeftBottomCorner;
        public Point DealerChipPosition;
        public Point ColorMarkerTopLeft;

        public ReplayerSeatPositionData()
        {
        }

        /// <summary>
        /// pixels: the layout's width and height, then x, y of the seat, hidden card 1 and 2, shown
        /// card 1 and 2, the chips' bottom-left corner and the dealer chip, then the seat's width and
        /// height; every point is divided by the layout size. The colour marker sits at the seat's
        /// top-left corner.
        /// </summary>
        public ReplayerSeatPositionData(int tableSize, int seatIndex, bool isBetAmountToTheLeftOfChips, double[] pixels)
        {
            TableSize = tableSize;
            SeatIndex = seatIndex;
            IsBetAmountToTheLeftOfChips = isBetAmountToTheLeftOfChips;

            double w = pixels[0];
            double h = pixels[1];
            Point At(int i) => new Point(pixels[i] / w, pixels[i + 1] / h);

            SeatPosition = At(2);
            HiddenHoldemCard1 = At(4);
            HiddenHoldemCard2 = At(6);
            ShownHoldemCard1 = At(8);
            ShownHoldemCard2 = At(10);
            ChipsLeftBottomCorner = At(12);
            DealerChipPosition = At(14);
            ColorMarkerTopLeft = SeatPosition;
        }
    }
}
