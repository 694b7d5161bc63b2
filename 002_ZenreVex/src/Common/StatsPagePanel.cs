/*
 * Lays out children at the positions their margins give, then pushes overlapping ones apart.
 * MeasureOverride records an ElementSlot for every child in Slots. It then shifts one slot of each
 * intersecting pair right or down until no two slots intersect, and asks for a size that reaches
 * the farthest edges. ArrangeOverride places elements from those slot bounds, so it depends on the
 * last measure pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class StatsPagePanel : Panel
    {
        #region Fields
        public List<ElementSlot> Slots = new List<ElementSlot>();
        /// <summary>
        /// Extra space left beyond the other slot's edge when a slot is moved; defaults to 2
        /// device-independent units.
        /// </summary>
        public static readonly DependencyProperty MinGapBetweenElementsProperty =
            DependencyProperty.Register("MinGapBetweenElements", typeof(double), typeof(StatsPagePanel), new PropertyMetadata(2.0));
        #endregion

        #region Methods
        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize;
            // Rebuilt on every measure pass so that slots from earlier passes do not accumulate.
            Slots.Clear();

            Size size = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (FrameworkElement child in Children)
            {
                child.Measure(size);
                Slots.Add(new ElementSlot(child));
            }

            BuildRectangleTree(Slots);

            // Enumerable.Max throws on an empty sequence, so a panel with no children asks for
            // zero size.
            if (Slots.Count <= 0)
            {
                desiredSize = new Size();
            }
            else
            {
                // Example: slots (10,10,80,30) and (0,50,40,20) give a desired size of 90x70.
                double num1 = Slots.Max(x => x.Bounds.X + x.Bounds.Width);
                double num2 = Slots.Max(x => x.Bounds.Y + x.Bounds.Height);
                desiredSize = new Size(num1, num2);
            }

            return desiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (ElementSlot elementSlot in Slots)
            {
                // The origin is moved back by the left and top margin because Arrange applies the
                // margin again, which puts the element's content at the slot position.
                elementSlot.Element.Arrange(new Rect(elementSlot.Bounds.X - elementSlot.Element.Margin.Left, elementSlot.Bounds.Y - elementSlot.Element.Margin.Top, elementSlot.Bounds.Width + elementSlot.Element.Margin.Left, elementSlot.Bounds.Height + elementSlot.Element.Margin.Top));
            }

            return finalSize;
        }

        private void BuildRectangleTree(List<ElementSlot> slots)
        {
            // Pairs are recomputed after each full pass, because moving a slot can create new
            // overlaps or clear others; within one pass, a slot that sits in several pairs may be
            // moved more than once.
            for (List<IntersectingPair> intersectingPairs = GetIntersectingRects(slots); intersectingPairs.Count > 0; intersectingPairs = GetIntersectingRects(slots))
            {
                foreach (IntersectingPair intersectingPair in intersectingPairs)
                {
                    ResolveOverlapping(intersectingPair);
                }
            }
        }

        private List<IntersectingPair> GetIntersectingRects(List<ElementSlot> slots)
        {
            List<IntersectingPair> matchedPairs = new List<IntersectingPair>();

            // Each unordered pair is tested once (index2 > index1); WPF's IntersectsWith also
            // counts rectangles whose edges only touch.
            for (int index1 = 0; index1 < slots.Count; ++index1)
            {
                ElementSlot slot1 = slots[index1];
                for (int index2 = index1 + 1; index2 < slots.Count; ++index2)
                {
                    if (slots[index2].Bounds.IntersectsWith(slot1.Bounds))
                    {
                        matchedPairs.Add(new IntersectingPair()
                                             {
                                                 Slots = new List<ElementSlot>() { slot1, slots[index2] } 
                                             });
                    }
                }
            }

            return matchedPairs;
        }

        private void ResolveOverlapping(IntersectingPair intersectingPair)
        {
            MovingVector movingVector = GetMovingVectorToFitIntersectingPair(intersectingPair.Slots[0], intersectingPair.Slots[1]);
            // Rect is a struct, so the shifted copy must be written back to the slot's Bounds.
            movingVector.Slot.Bounds = movingVector.Slot.Bounds.Shift(movingVector.Vector.X, movingVector.Vector.Y);
        }

        private MovingVector GetMovingVectorToFitIntersectingPair(ElementSlot firstSlot, ElementSlot secondSlot)
        {
            Rect intersectionWith = firstSlot.Bounds.GetIntersectionWith(secondSlot.Bounds);
            Vector vector1 = new Vector(intersectionWith.X - firstSlot.Bounds.X, intersectionWith.Y - firstSlot.Bounds.Y);
            Vector vector2 = new Vector(intersectionWith.X - secondSlot.Bounds.X, intersectionWith.Y - secondSlot.Bounds.Y);
            List<MovingVector> movingVectorList = new List<MovingVector>();
            // The position of the intersection's origin relative to the second slot decides
            // whether the first slot moves sideways or down; with a non-negative gap the offset is
            // rightward or downward, since intersecting slots have the second's right or bottom
            // edge at or past the first's left or top edge.
            if (vector2.X >= vector2.Y)
            {
                // Example: a first Left of 0, a second Right of 90 and a gap of 2 give an offset
                // of 92, placing the first slot 2 units past the second.
                movingVectorList.Add(new MovingVector() { Slot = firstSlot, Vector = new Vector(secondSlot.Bounds.Right - firstSlot.Bounds.Left + MinGapBetweenElements, 0) });
            }
            else
            {
                movingVectorList.Add(new MovingVector() { Slot = firstSlot, Vector = new Vector(0, secondSlot.Bounds.Bottom - firstSlot.Bounds.Top + MinGapBetweenElements) });
            }

            if (vector1.X >= vector1.Y)
            {
                movingVectorList.Add(new MovingVector() { Slot = secondSlot, Vector = new Vector(firstSlot.Bounds.Right - secondSlot.Bounds.Left + MinGapBetweenElements, 0) });
            }
            else
            {
                movingVectorList.Add(new MovingVector() { Slot = secondSlot, Vector = new Vector(0, firstSlot.Bounds.Bottom - secondSlot.Bounds.Top + MinGapBetweenElements) });
            }

            // Both candidates go to WithMinValue keyed by squared length, so their offsets are
            // compared without a square root.
            return movingVectorList.WithMinValue(x => x.Vector.LengthSquared);
        }
        #endregion

        #region Properties
        public double MinGapBetweenElements
        {
            get
            {
                return (double)GetValue(MinGapBetweenElementsProperty);
            }
            set { SetValue(MinGapBetweenElementsProperty, value); }
        }
        #endregion
    }
}
