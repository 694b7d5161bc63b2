/*
 * Pairs a child element with its layout rectangle, which the stats panel moves to keep children
 * apart; ToString shows only the rectangle.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public partial class ElementSlot
    {
        public FrameworkElement Element;
        public Rect Bounds;

        /// <summary>
        /// The measured element at the place its margin gives, without the margin.
        /// </summary>
        public ElementSlot(FrameworkElement element)
        {
            Element = element;
            // For DesiredSize 100x50 and a margin of 10 on each side this gives Rect(10,10,80,30);
            // Max keeps each size at zero when the margins exceed it.
            Bounds = new Rect(element.Margin.Left, element.Margin.Top,
                System.Math.Max(0, element.DesiredSize.Width - element.Margin.Left - element.Margin.Right),
                System.Math.Max(0, element.DesiredSize.Height - element.Margin.Top - element.Margin.Bottom));
        }

        public override string ToString()
        {
            return Bounds.ToString();
        }
    }
}
