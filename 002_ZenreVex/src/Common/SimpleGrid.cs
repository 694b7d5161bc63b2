/*
 * Stacks all children in one cell. Each child is measured with the full available size, and the
 * panel asks for the largest width and the largest height among them. Each child is then arranged
 * over the whole final area.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class SimpleGrid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            Size layoutSlotSize = new Size();

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                // Width and height are maxed separately: children of 100x20 and 40x60 give 100x60.
                layoutSlotSize.Height = System.Math.Max(child.DesiredSize.Height, layoutSlotSize.Height);
                layoutSlotSize.Width = System.Math.Max(child.DesiredSize.Width, layoutSlotSize.Width);
            }

            return layoutSlotSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(new Rect(finalSize));
            }

            return finalSize;
        }
    }
}
