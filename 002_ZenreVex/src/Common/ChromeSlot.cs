using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Place of one item of a ChromePanel during a drag: where the item was laid out
    /// (InitialBounds, InitialIndex) and where it is shown now (Bounds, CurrentIndex). The item
    /// keeps its layout slot while dragging; a margin moves it to its current place.
    /// </summary>
    public class ChromeSlot
    {
        public FrameworkElement Item { get; set; }

        public int InitialIndex { get; set; }

        public int CurrentIndex { get; set; }

        public Rect InitialBounds { get; set; }

        public Rect Bounds { get; set; }

        /// <summary>
        /// The slot of the item the user drags.
        /// </summary>
        public bool IsDragInitiatorSlot { get; set; }

        public Point BoundsCenter => new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);

        /// <summary>
        /// The margin that shows the item at Bounds while it is laid out at InitialBounds; opposite
        /// sides cancel, so the slot keeps its size. Moved 30 to the right gives (30, 0, -30, 0).
        /// </summary>
        public Thickness GetMarginFromInitialBounds()
        {
            double dx = Bounds.X - InitialBounds.X;
            double dy = Bounds.Y - InitialBounds.Y;
            return new Thickness(dx, dy, -dx, -dy);
        }
    }
}
