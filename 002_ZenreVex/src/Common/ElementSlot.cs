using System.Windows;

namespace ZenreVex.Common
{
    public partial class ElementSlot
    {
        /// <summary>
        /// Element whose position is held in Bounds.
        /// </summary>
        public FrameworkElement Element;
        /// <summary>
        /// Mutable field so overlap resolution can move the slot in place.
        /// </summary>
        public Rect Bounds;

        public override string ToString()
        {
            return Bounds.ToString();
        }
    }
}
