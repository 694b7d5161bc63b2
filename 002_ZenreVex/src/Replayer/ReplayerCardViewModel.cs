/*
 * Holds one card shown in the replayer: a layout rectangle, a hidden flag and the card value, each
 * a read-write property over its own field.
 */
using System.Windows;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerCardViewModel : ObservableObject
    {
        /// <summary>
        /// Starts as default(Rect), which has zero position and zero size, until a value is
        /// assigned.
        /// </summary>
        private Rect _bounds;
        private bool _isHidden;
        private Card _card;

        public Rect Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        public Card Card
        {
            get { return _card; }
            set { _card = value; }
        }

        public ReplayerCardViewModel()
        {
        }
    }
}
