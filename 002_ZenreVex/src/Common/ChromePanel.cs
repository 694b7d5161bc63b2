/*
 * Lays out children either in wrapping horizontal rows or in one vertical stack, and lets the user
 * drag a child to a new position. Horizontally, MeasureOverride counts rows and finds the tallest
 * child. DoHorizontalArrange then uses CalculateActual to rebalance row breaks and widen items so
 * rows fill the width, and uses GetNextItemIndexAcceleration to rotate rows so the selected item's
 * row sits at the bottom. A drag follows the mouse by rewriting the dragged child's margin in
 * HandleMove, and shifts neighbours by swapping entries in a list of ChromeSlot records. On
 * mouse-up StopDrag animates the child into its slot, and when that ends it asks the parent
 * ItemsControl to move the item and clears every margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialDalronexDesign;
using FrameworkElement = System.Windows.FrameworkElement;
using Orientation = System.Windows.Controls.Orientation;
namespace ZenreVex.Common
{
    /// <summary>
    /// The drag fields are only meaningful while isSlotDragging or isAnimating is set. maxRows,
    /// itemsCount and maxChildHeight carry results from MeasureOverride to the arrange pass.
    /// </summary>
    public class ChromePanel : System.Windows.Controls.Panel
    {
        /// <summary>
        /// Chooses between the wrapping row layout and the vertical stack; HandleMove also reads it
        /// to pick the drag axis.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ChromePanel),
                new PropertyMetadata(Orientation.Horizontal));
        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Every added child gets drag detection enabled and its drag-initiated event wired to
        /// StartDrag; the null check skips calls that only report a removal.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded == null)
                return;

            StartDragEvent.SetEnabled(visualAdded, true);
            StartDragEvent.AddDragInitiatedHandler(visualAdded, StartDrag);
        }

        /// <summary>
        /// The preview event reaches the panel as an ancestor even though the dragged child holds
        /// mouse capture; a release outside a drag is ignored.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (!isSlotDragging)
                return;

            StopDrag();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // Positions are taken relative to the panel, the same space as initialMousePosition.
            HandleMove(e.GetPosition(this));
        }

        private void StartDrag(object sender, RoutedEventArgs e)
        {
            // A new drag is refused while one runs or while the previous drop animation still
            // runs, since both use the shared slot list.
            if (isSlotDragging || isAnimating)
                return;

            var pt = Mouse.GetPosition(this);
            StartDrag(pt, sender as FrameworkElement);
        }

        private void StartDrag(Point origin, FrameworkElement dragInitiatorItem)
        {
            draggedItem = dragInitiatorItem;
            slots = CreateSlots(draggedItem);
            // Capture keeps moves and the release arriving after the pointer leaves the item, and
            // z-index 250 draws it above siblings left at zero.
            draggedItem.CaptureMouse();
            Panel.SetZIndex(draggedItem, 250);
            initialMousePosition = origin;
            // The grab point inside the item; HandleMove uses it to keep the item's edges inside
            // the panel.
            initialItemOffset = TranslatePoint(initialMousePosition, draggedItem);
            previousMousePosition = initialMousePosition;
            isSlotDragging = true;
        }

        private void StopDrag()
        {
            if (!isSlotDragging)
                return;

            // isAnimating stays set until the drop animation completes, which blocks StartDrag
            // meanwhile.
            isAnimating = true;
            isSlotDragging = false;
            draggedItem.ReleaseMouseCapture();
            // Each neighbour swap has already updated this slot's Bounds and CurrentIndex, so its
            // margin leads the item to the place it now holds.
            ChromeSlot draggedSlot = slots.First(x => x.IsDragInitiatorSlot);
            AnimationTimeline translateAnimation = AnimateToPosition(draggedItem, draggedSlot.GetMarginFromInitialBounds());
            translateAnimation.Completed += delegate
            {
                Panel.SetZIndex(draggedItem, 0);
                // The new order is committed only after the animation ends. Margins are then
                // cleared on every child so the next layout places items by order alone.
                ParentItemsControl.MoveItem(draggedSlot.InitialIndex, draggedSlot.CurrentIndex, draggedSlot.Bounds);
                foreach (FrameworkElement item in Children)
                    item.Margin = new Thickness();
                isAnimating = false;
            };
        }

        /// <summary>
        /// Handle the sapcing and swapping of items
        /// </summary>
        private void HandleMove(Point point)
        {
            if (!isSlotDragging)
                return;

            // Deltas are measured from the last accepted position. previousMousePosition only
            // advances when a move passes the edge check, so after a rejected move the next delta
            // spans the whole gap.
            double offsetX = point.X - previousMousePosition.X;
            double offsetY = point.Y - previousMousePosition.Y;
            // The layout slot shifted by the current margin, i.e. where the item was drawn after
            // the previous accepted move.
            Rect realInitBounds = GetInitialBounds(draggedItem);
            Thickness draggedItemMargin = new Thickness(0);

            if (Orientation == Orientation.Horizontal)
            {
                // Left and right margins of dx and -dx shift the item by dx without changing its
                // width.
                draggedItemMargin = new Thickness(point.X - initialMousePosition.X,
                    0,
                    initialMousePosition.X - point.X,
                    0);

                // Rejects a move that would put the left edge at or before zero or the right edge
                // at or past ActualWidth; margin and previousMousePosition stay unchanged.
                if (point.X - initialItemOffset.X <= 0 ||
                    point.X + draggedItem.ActualWidth - initialItemOffset.X >= ActualWidth)
                    return;

                // leftBounds holds the item's right edge and rightBounds its left edge: the
                // leading edge for each direction.
                Point topLeftPoint = realInitBounds.TopRight;
                var leftBounds = topLeftPoint.X;
                var rightBounds = realInitBounds.X;

                List<ChromeSlot> orderedChildren = slots.Where(x => !x.IsDragInitiatorSlot).ToList();

                foreach (var item in orderedChildren)
                {
                    // Moving right, a neighbour whose center the right edge crosses during this
                    // move shifts one place left; moving left, a neighbour crossed by the left
                    // edge shifts right. Example: item at 0..100, neighbour at 100..160 with
                    // center 130; a move taking the right edge from 100 to 135 crosses 130, so
                    // OnLeftMove runs.
                    if (offsetX > 0)
                    {
                        if (leftBounds < item.BoundsCenter.X && item.BoundsCenter.X <= leftBounds + offsetX)
                        {
                            OnLeftMove(item);
                        }
                    }
                    else if (rightBounds + offsetX <= item.BoundsCenter.X && item.BoundsCenter.X < rightBounds)
                    {
                        OnRightMove(item);
                    }
                }
            }
            else if (Orientation == Orientation.Vertical)
            {
                // Top and bottom margins of dy and -dy shift the item by dy without changing its
                // height.
                draggedItemMargin = new Thickness(0,
                    point.Y - initialMousePosition.Y,
                    0,
                    initialMousePosition.Y - point.Y);

                if (point.Y - initialItemOffset.Y <= 0 ||
                    point.Y + draggedItem.ActualHeight - initialItemOffset.Y >= ActualHeight)
                    return;

                var topBounds = realInitBounds.Y;
                Point bottomRightPoint = realInitBounds.BottomRight;
                var bottomBounds = bottomRightPoint.Y;

                List<ChromeSlot> orderedChildren = slots.Where(x => !x.IsDragInitiatorSlot).ToList();

                foreach (var item in orderedChildren)
                {
                    // Moving down, a neighbour crossed by the bottom edge goes through OnUpMove;
                    // moving up, one crossed by the top edge goes through OnDownMove.
                    if (offsetY > 0)
                    {
                        if (bottomBounds < item.BoundsCenter.Y && item.BoundsCenter.Y <= bottomBounds + offsetY)
                        {
                            OnUpMove(item);
                        }
                    }
                    else if (topBounds + offsetY <= item.BoundsCenter.Y && item.BoundsCenter.Y < topBounds)
                    {
                        OnDownMove(item);
                    }
                }
            }

            // Applied after the swaps so the next move's GetInitialBounds sees this position.
            draggedItem.Margin = draggedItemMargin;
            previousMousePosition = point;
        }

        #region раскладка

        /// <summary>
        /// Slots in current visual order; each swap reorders this list so index plus or minus one
        /// finds the adjacent slot.
        /// </summary>
        List<ChromeSlot> slots;
        FrameworkElement draggedItem;
        Point initialItemOffset;
        Point initialMousePosition;
        bool isSlotDragging;
        Point previousMousePosition;
        /// <summary>
        /// Set from the drop until the drop animation completes.
        /// </summary>
        bool isAnimating;

        List<ChromeSlot> CreateSlots(FrameworkElement dragInitiatorItem)
        {
            // Snapshots every child in Children order, collapsed ones included, with index and
            // bounds as currently drawn; only the entry for dragInitiatorItem is flagged.
            var slots = new List<ChromeSlot>();

            var counter = 0;
            foreach (FrameworkElement item in Children)
            {
                slots.Add(new ChromeSlot
                {
                    InitialIndex = counter,
                    CurrentIndex = counter,
                    Bounds = GetInitialBounds(item),
                    InitialBounds = GetInitialBounds(item),
                    IsDragInitiatorSlot = Equals(item, dragInitiatorItem),
                    Item = item
                });
                counter += 1;
            }

            return slots;
        }

        /// <summary>
        /// Work out the new sorting by moving the item to the right by one position.
        /// </summary>
        private void OnRightMove(ChromeSlot item)
        {
            // The neighbour and the slot after it, the dragged slot since the neighbour lay on its
            // left, trade CurrentIndex values and list positions.
            item.CurrentIndex += 1;

            var index = slots.IndexOf(item);
            ChromeSlot nextSlot = slots[index + 1];
            nextSlot.CurrentIndex -= 1;

            slots.Remove(item);
            slots.Insert(index + 1, item);

            // Example: neighbour at 0 width 60, dragged slot at 60 width 100; the dragged slot
            // moves to 0 and the neighbour to 100, so widths hold and no gap opens.
            double left = item.Bounds.X;
            // Shift the right item and the dragged item
            nextSlot.Bounds = new Rect(left, nextSlot.Bounds.Y, nextSlot.Bounds.Width, nextSlot.Bounds.Height);
            item.Bounds = new Rect(left + nextSlot.Bounds.Width, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);

            // Only the neighbour is animated; the dragged item keeps following the mouse until
            // StopDrag.
            AnimateToPosition(item.Item, item.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Work out the new sorting by moving the item to the left by one position.
        /// </summary>
        private void OnLeftMove(ChromeSlot item)
        {
            // The neighbour and the slot before it, the dragged slot, trade CurrentIndex values
            // and list positions.
            item.CurrentIndex -= 1;

            var index = slots.IndexOf(item);
            ChromeSlot previousSlot = slots[index - 1];
            previousSlot.CurrentIndex += 1;

            slots.Remove(item);
            slots.Insert(index - 1, item);

            // Example: dragged slot at 0 width 100, neighbour at 100 width 60; the neighbour goes
            // to 0 and the dragged slot to 60.
            double left = previousSlot.Bounds.X;
            // Shift the left item and the dragged item
            previousSlot.Bounds = new Rect(left + item.Bounds.Width, previousSlot.Bounds.Y, previousSlot.Bounds.Width,
                previousSlot.Bounds.Height);
            item.Bounds = new Rect(left, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);

            AnimateToPosition(item.Item, item.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Work out the new sorting by moving the item to the down by one position.
        /// </summary>
        private void OnDownMove(ChromeSlot item)
        {
            // Vertical counterpart of OnRightMove: the neighbour above the dragged slot trades
            // index and list place with it.
            item.CurrentIndex += 1;

            var index = slots.IndexOf(item);
            ChromeSlot nextSlot = slots[index + 1];
            nextSlot.CurrentIndex -= 1;

            slots.Remove(item);
            slots.Insert(index + 1, item);

            // The dragged slot takes the neighbour's top and the neighbour moves below it by that
            // slot's height.
            double top = item.Bounds.Y;
            // Shift the next item and the dragged item
            nextSlot.Bounds = new Rect(nextSlot.Bounds.X, top, nextSlot.Bounds.Width, nextSlot.Bounds.Height);
            item.Bounds = new Rect(item.Bounds.X, top + nextSlot.Bounds.Height, item.Bounds.Width, item.Bounds.Height);

            AnimateToPosition(item.Item, item.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Work out the new sorting by moving the item to the up by one position.
        /// </summary>
        private void OnUpMove(ChromeSlot item)
        {
            // Vertical counterpart of OnLeftMove: the neighbour below the dragged slot trades
            // index and list place with it.
            item.CurrentIndex -= 1;

            var index = slots.IndexOf(item);
            ChromeSlot previousSlot = slots[index - 1];
            previousSlot.CurrentIndex += 1;

            slots.Remove(item);
            slots.Insert(index - 1, item);

            // The neighbour takes the dragged slot's top and the dragged slot moves below it by
            // the neighbour's height.
            double top = previousSlot.Bounds.Y;
            // Shift the previous item and the dragged item
            previousSlot.Bounds = new Rect(previousSlot.Bounds.X, top + item.Bounds.Height, previousSlot.Bounds.Width,
                previousSlot.Bounds.Height);
            item.Bounds = new Rect(item.Bounds.X, top, item.Bounds.Width, item.Bounds.Height);

            AnimateToPosition(item.Item, item.GetMarginFromInitialBounds());
        }

        #endregion

        #region helpers

        /// <summary>
        /// Walks up the visual tree from the panel itself and returns the first ItemsControl found,
        /// or null when there is none; StopDrag hands the reorder to it.
        /// </summary>
        protected virtual ItemsControl ParentItemsControl
        {
            get
            {
                DependencyObject parent = this;

                while (parent != null && !(parent is ItemsControl))
                    parent = VisualTreeHelper.GetParent(parent);

                return parent as ItemsControl;
            }
        }

        private FrameworkElement FindParentItem(MouseButtonEventArgs e)
        {
            // Climbs from the element that raised the event until it reaches a direct child of
            // this panel, returning that child, or null when the source lies under none of them.
            var parent = e.OriginalSource as DependencyObject;
            while (parent != null)
            {
                if (Children.Contains(parent as UIElement))
                {
                    return parent as FrameworkElement;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        private Rect GetInitialBounds(FrameworkElement child)
        {
            // The layout slot offset by the child's current left and top margin, so during a drag
            // or animation it reports where the child is drawn, keeping the slot's size.
            var bounds = LayoutInformation.GetLayoutSlot(child);

            var rect = new Rect(bounds.Left + child.Margin.Left, bounds.Top + child.Margin.Top, bounds.Width,
                bounds.Height);
            return rect;
        }

        /// <summary>
        /// Shifts the item to its updated position.
        /// </summary>
        private AnimationTimeline AnimateToPosition(FrameworkElement item, Thickness newMargin)
        {
            // Runs 250 ms with an exponential ease. FillBehavior.Stop drops the animated value
            // when the timeline ends, so the lambda assigning newMargin is what leaves the item
            // there; the timeline is returned so StopDrag can act on completion.
            var animation = new ThicknessAnimation
            {
                To = newMargin,
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };

            item.Animate(MarginProperty, animation, () => item.Margin = newMargin);

            return animation;
        }

        #endregion

        #region layout

        protected override Size MeasureOverride(Size constraint)
        {
            Size panelSize = new Size();
            // Reset each pass; the arrange methods read these fields.
            maxRows = 1;
            itemsCount = 0;
            maxChildHeight = 0;
            // Children are packed into rows no wider than constraint.Width, and an empty row
            // always takes the next child, so an over-wide child gets a row of its own. Example:
            // constraint 300 with widths 120, 120, 120 gives rows of 240 and 120, so maxRows is 2.
            if (Orientation == Orientation.Horizontal)
            {
                int itemsInRow = 0;
                double currentRowWidth = 0.0;
                double maxRowWidth = 0;

                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                        continue;
                    itemsCount++;

                    child.Measure(constraint);
                    Size s1 = GetChildSize(child);

                    if (this.maxChildHeight < s1.Height)
                        this.maxChildHeight = s1.Height;

                    // See if the row should be wrapped. If it does, check to see if the accumulated width from previous rows still exceeds the panel width
                    if (currentRowWidth + s1.Width > constraint.Width && itemsInRow > 0)
                    {
                        if (maxRowWidth < currentRowWidth)
                        {
                            maxRowWidth = currentRowWidth;
                        }

                        // Wrap to a new row
                        currentRowWidth = s1.Width;

                        maxRows++;
                        itemsInRow = 1;
                        continue;
                    }

                    // Accumulate the available width
                    currentRowWidth += s1.Width;
                    itemsInRow++;
                }
                if (maxRowWidth < currentRowWidth)
                {
                    maxRowWidth = currentRowWidth;
                }

                // Every row is as tall as the tallest child. The width is the widest row, or
                // constraint.Width when the widest row is not narrower than it.
                panelSize.Height = this.maxChildHeight*maxRows;
                panelSize.Width = double.IsInfinity(panelSize.Width) || double.IsNaN(panelSize.Width) ||
                                  maxRowWidth < constraint.Width
                    ? maxRowWidth
                    : constraint.Width;
            }
            else if (Orientation == Orientation.Vertical)
            {
                // The stack is as wide as its widest child and as tall as all heights added.
                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                        continue;
                    itemsCount++;

                    child.Measure(constraint);
                    Size s1 = GetChildSize(child);
                    if (panelSize.Width < s1.Width)
                        panelSize.Width = s1.Width;
                    panelSize.Height += s1.Height;
                }
            }

            return panelSize;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Orientation == Orientation.Horizontal)
                DoHorizontalArrange(arrangeSize);
            else if (Orientation == Orientation.Vertical)
                DoVerticalArrange(arrangeSize);
            // The full offered size is reported whichever orientation is set.
            return arrangeSize;
        }

        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            // A null clip keeps children drawn outside the panel's slot, such as a dragged item,
            // visible.
            return null;
        }


        private Size GetChildSize(UIElement child)
        {
            Thickness margin = (Thickness) child.GetValue(MarginProperty);
            // Desired size minus margin, floored at zero, so the opposite drag margins leave
            // measured sizes unchanged.
            double width = Math.Max(0, child.DesiredSize.Width - margin.Left - margin.Right);
            double height = Math.Max(0, child.DesiredSize.Height - margin.Top - margin.Bottom);

            return new Size(width, height);
        }

        private double[] GetMaxWidthByColumn()
        {
            // Widths of visible children in order, sized by itemsCount from the last measure;
            // callers treat the index as the visible-item index.
            double[] result = new double[0];
            if ((this.itemsCount > 0))
            {
                result = new double[this.itemsCount];
                int index = 0;
                foreach (UIElement child in this.InternalChildren)
                {
                    if ((child.Visibility == Visibility.Collapsed))
                    {
                        continue;
                    }

                    var size = GetChildSize(child);
                    result[index] = size.Width;
                    index++;
                }
            }

            return result;
        }

        int maxRows;
        int itemsCount;
        double maxChildHeight;

        private void DoHorizontalArrange(Size finalSize)
        {
            // With one row, items keep their measured widths at Y = 0; only wrapped layouts are
            // rebalanced and rotated.
            bool forcedOrientation = maxRows > 1;
            int selectedRow = 0;
            int[] rowEnds = new int[0];
            Vector nextLocation = new Vector();
            double[] arrangedItemWidth = this.GetMaxWidthByColumn();

            if (forcedOrientation)
            {
                // CalculateActual also widens arrangedItemWidth in place so each row fills
                // finalSize.Width.
                rowEnds = CalculateActual(finalSize.Width, arrangedItemWidth);
                selectedRow = GetNextItemIndexAcceleration(rowEnds);
                // Rows rotate so the selected item's row is drawn at the bottom. Example: 3 rows,
                // selected row 1: row 0 starts at Y = h, row 1 at 2h, then Y wraps to 0 for row 2.
                if (Orientation == Orientation.Horizontal)
                    nextLocation.Y = (maxRows - 1 - selectedRow)*maxChildHeight;
            }

            int arrangedItemsCount = 0;
            int newRowItemCount = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                bool isLastItemInRow;
                // A row's last item is the one at its rowEnds index, or the last visible item for
                // the final row; it stretches to the remaining width, absorbing rounding.
                if (!forcedOrientation)
                    isLastItemInRow = false;
                else if (newRowItemCount < rowEnds.Length && rowEnds[newRowItemCount] == arrangedItemsCount)
                    isLastItemInRow = true;
                else
                    isLastItemInRow = arrangedItemsCount == itemsCount - 1;

                Size size = new Size(arrangedItemWidth[arrangedItemsCount], maxChildHeight);
                if (isLastItemInRow)
                    size.Width = finalSize.Width - nextLocation.X;

                child.Arrange(new Rect(nextLocation.X, nextLocation.Y, size.Width, size.Height));

                nextLocation.X += size.Width;
                if (isLastItemInRow)
                {
                    // After the selected row, the next row wraps to the top.
                    if (newRowItemCount == selectedRow && Orientation == Orientation.Horizontal)
                    {
                        nextLocation.Y = 0;
                    }
                    else
                    {
                        nextLocation.Y += maxChildHeight;
                    }
                    nextLocation.X = 0;

                    newRowItemCount += 1;
                }

                arrangedItemsCount += 1;
            }
        }

        private void DoVerticalArrange(Size finalSize)
        {
            // Stacks visible children top to bottom, each given the full width and its margin-free
            // height.
            double nextLocation = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                var childSize = GetChildSize(child);

                child.Arrange(new Rect(0, nextLocation, finalSize.Width, childSize.Height));

                nextLocation += childSize.Height;
            }
        }

        private int GetNextItemIndexAcceleration(int[] rowEnds)
        {
            // Returns the row of the first visible child whose attached Selector.IsSelected is
            // true, advancing the row after the item that ends each row. With no selected child or
            // no breaks, horizontal mode returns the last row, which starts DoHorizontalArrange at
            // Y = 0 with no rotation.
            int row = 0;
            int index = 0;
            if (rowEnds.Length > 0)
            {
                foreach (UIElement item in InternalChildren)
                {
                    if (item.Visibility == Visibility.Collapsed)
                        continue;

                    if (((bool) item.GetValue(Selector.IsSelectedProperty)))
                        return row;

                    if (row < rowEnds.Length && rowEnds[row] == index)
                        row += 1;
                    index++;
                }
            }

            if (Orientation == Orientation.Horizontal)
                row = maxRows - 1;

            return row;
        }

        private int[] CalculateActual(double maxWidth, double[] optimalWidths)
        {
            // Picks row breaks for the visible widths and returns the index of each row's last
            // item except the final row's, or an empty array when no break occurs. desired holds
            // each row's spare width per item and minDistance the largest of these.
            var minDistance = 0.0;
            var count = optimalWidths.Length;
            var breaks = maxRows - 1;
            var rowWidth = 0.0;
            var rowCount = 0;
            var rowEnds = new int[breaks];
            var bestRowEnds = new int[breaks];
            var readlyOptimal = new int[maxRows];
            var actualWidths = new double[maxRows];
            var desired = new double[maxRows];
            var offsets = new double[maxRows];

            var k = 0;
            for (var i = 0; i < count; i++)
            {
                // A row closes when the next width would overflow it and it already holds an item;
                // zero-width items are left out of the per-item count.
                if (rowWidth + optimalWidths[i] > maxWidth && rowCount > 0)
                {
                    actualWidths[k] = rowWidth;
                    readlyOptimal[k] = rowCount;
                    var distance = Math.Max(0, (maxWidth - rowWidth) / rowCount);
                    desired[k] = distance;
                    rowEnds[k] = i - 1;
                    if (minDistance < distance)
                        minDistance = distance;

                    k++;
                    rowWidth = optimalWidths[i];
                    rowCount = 1;
                    continue;
                }

                rowWidth += optimalWidths[i];

                if (optimalWidths[i] != 0)
                    rowCount++;
            }

            if (k == 0)
                return new int[0];

            actualWidths[k] = rowWidth;
            readlyOptimal[k] = rowCount;
            var lastDistance = (maxWidth - rowWidth) / rowCount;
            desired[k] = lastDistance;
            if (minDistance < lastDistance)
                minDistance = lastDistance;
            rowEnds.CopyTo(bestRowEnds, 0);
            desired.CopyTo(offsets, 0);

            // Repeatedly moves the last item of a row into the row after it when that row has the
            // most spare per item, saving the breaks with the smallest largest spare. It stops
            // when the roomiest row is row 0, including when no row has positive spare, or when a
            // move would overflow.
            while (true)
            {
                var accel = 0;
                var maxDesired = 0.0;
                for (var j = 0; j < maxRows; j++)
                {
                    if (maxDesired < desired[j])
                    {
                        maxDesired = desired[j];
                        accel = j;
                    }
                }

                if (accel == 0)
                    break;

                var previousRow = accel - 1;
                var movedWidth = optimalWidths[rowEnds[previousRow]];
                actualWidths[accel] += movedWidth;
                if (actualWidths[accel] > maxWidth)
                    break;

                rowEnds[previousRow]--;
                readlyOptimal[accel]++;
                actualWidths[previousRow] -= movedWidth;
                readlyOptimal[previousRow]--;
                desired[previousRow] = (maxWidth - actualWidths[previousRow])/readlyOptimal[previousRow];
                desired[accel] = (maxWidth - actualWidths[accel])/readlyOptimal[accel];

                var num2 = 0.0;
                for (var j = 0; j < maxRows; j++)
                {
                    if (num2 < desired[j])
                        num2 = desired[j];
                }

                // Only a strictly smaller largest spare replaces the saved breaks and offsets;
                // worse states are still explored.
                if (num2 >= minDistance)
                    continue;

                minDistance = num2;
                rowEnds.CopyTo(bestRowEnds, 0);
                desired.CopyTo(offsets, 0);
            }

            // Each item is widened by its row's spare per item. Example: maxWidth 300, widths 100,
            // 100, 100, 60: greedy rows have spare 0 and 240; one move gives rows 200 and 160 with
            // 50 and 70 per item, the best found, so widths become 150, 150, 170, 130.
            int m = 0;
            for (int j = 0; j < count; j += 1)
            {
                optimalWidths[j] += offsets[m];
                // m advances after the item that ends each saved row.
                if (m < breaks && bestRowEnds[m] == j)
                {
                    m++;
                }
            }

            return bestRowEnds;
        }
#endregion
    }
}
