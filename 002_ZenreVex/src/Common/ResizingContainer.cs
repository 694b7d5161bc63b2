/*
 * A templated control that makes every Thumb placed directly in its template's RootGrid act as a
 * resize handle. OnApplyTemplate subscribes to each thumb's drag and hover events. Drag deltas,
 * the starting size and completion go to the bound DragObserver, while the control itself adds a
 * shadow and lifts its parent's z-order during a drag. Hovering over any thumb fades all thumbs
 * in, and leaving fades them out.
 */
using Common;
using Gurock.SmartInspect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ZenreVex.Common
{
    public class ResizingContainer : Control
    {
        public static readonly DependencyProperty DragObserverProperty;

        public IDragObserverViewModel DragObserver
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (IDragObserverViewModel)GetValue(DragObserverProperty);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetValue(DragObserverProperty, value);
        }

        static ResizingContainer()
        {
            // Registered in the static constructor with a null default, so every handler checks
            // DragObserver for null before calling it.
            DragObserverProperty = DependencyProperty.Register("DragObserver", typeof(IDragObserverViewModel), typeof(ResizingContainer), new PropertyMetadata(null));
        }

        /// <summary>
        /// Looked up on each access. It is null before the template is applied, or when the part is
        /// missing or is not a Grid.
        /// </summary>
        public Grid RootGrid => GetTemplateChild("RootGrid") as Grid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            foreach (Thumb thumb in GetChildThumbs().NotNull())
            {
                thumb.DragDelta += delegate(object sender, DragDeltaEventArgs e)
                {
                    // Reports the sending thumb's alignments with the change, so one handler
                    // serves all thumbs.
                    DragObserver?.OnDragDelta(e.HorizontalChange,
                        e.VerticalChange, (sender as Thumb).HorizontalAlignment,
                        (sender as Thumb).VerticalAlignment);
                };
                thumb.DragStarted += this.thumb_DragStarted;
                thumb.DragCompleted += this.thumb_DragCompleted;
                thumb.MouseEnter += this.thumb_MouseEnter;
                thumb.MouseLeave += this.thumb_MouseLeave;
                // Runs only when at least one thumb exists, since it sits inside the loop.
                SnapsToDevicePixels = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clears any effect on the control, not only the shadow set when the drag began.
            this.Effect = null;
            if (VisualTreeHelper.GetParent((DependencyObject)this) is UIElement parent)
            {
                System.Windows.Controls.Panel.SetZIndex(parent, 0);
            }

            if (DragObserver is { } v)
            {
                v.OnDragCompleted();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (this.Effect == null)
            {
                // Keeps any existing effect. Otherwise it looks up DraggingShadow from the thumb's
                // resources; FindResource throws if no such resource is found.
                this.Effect = (Effect)(sender as Thumb)?.FindResource("DraggingShadow");
            }
            
            if (VisualTreeHelper.GetParent((DependencyObject)this) is UIElement parent)
            {
                // Z-index 1 draws the parent above its siblings in the Panel while dragging;
                // thumb_DragCompleted puts it back to 0.
                System.Windows.Controls.Panel.SetZIndex(parent, 1);
            }

            if (DragObserver is { } v)
            {
                // Sends the size at drag start, before any delta arrives.
                v.OnDragStarted(ActualWidth, ActualHeight);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            // Errors are logged and swallowed here; thumb_MouseEnter has no such guard.
            try
            {
                foreach(Thumb thumb in GetChildThumbs())
                {
                    if (thumb != null)
                    {
                        thumb.AnimateOpacity(0, 200, new ExponentialEase { EasingMode = EasingMode.EaseIn });
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in ResizingContainer.thumb_mouseLeave", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            foreach (Thumb thumb in GetChildThumbs())
            {
                if (thumb != null)
                {
                    thumb.AnimateOpacity(1, 200, new ExponentialEase { EasingMode = EasingMode.EaseOut });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Thumb> GetChildThumbs()
        {
            var rootGrid = RootGrid;
            // The query is lazy, so each enumeration reads the grid's current children. The Select
            // returns each thumb unchanged.
            var e = rootGrid?.Children?.OfType<Thumb>()?.Select((Func<Thumb, Thumb>)(child =>
            {
                return child;
            }));

            // A missing grid yields an empty list, so callers can iterate without null checks.
            if (e == null)
            {
                e = new List<Thumb>();
            }

            return e;
        }
    }
}
