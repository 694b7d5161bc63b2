/*
 * Lets elements or whole windows be dragged with the mouse through attached properties, and
 * reports the offset through a Moved routed event. Setting Enabled to true hooks Loaded, and on
 * load the button and preview flags decide which press, release and move handlers are attached. A
 * press starts a drag in static state. Each move shifts the element by the cursor's travel since
 * the previous move, in the way its ContainerType selects. A release ends the drag. All elements
 * share one Start, TotalDelta, IsMoving and IsMoved, so only a single drag is tracked at a time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace Common
{
    public static class MovingHelper
    {
        public delegate void MovedEventHandler(object sender, MovedEventArgs args);

        public class MovedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Holds the step offset when Moved is raised on every move, or the whole drag's offset
            /// when Moved is raised once at release.
            /// </summary>
            public Point Delta;
        }

        /// <summary>
        /// Direct routing means Moved reaches only handlers on the moved element itself, such as
        /// those added through AddMovedHandler.
        /// </summary>
        public static readonly RoutedEvent MovedEvent;
        public static readonly DependencyProperty EnabledProperty;
        public static readonly DependencyProperty MoveByLeftMouseProperty;
        public static readonly DependencyProperty MoveByRightMouseProperty;
        /// <summary>
        /// Chooses how OnMouseMove applies the offset; the default, Grid, moves the element by its
        /// margin.
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty;
        public static readonly DependencyProperty AllowCaptureMouseProperty;
        /// <summary>
        /// Checked by MakeRestrictions after every move step.
        /// </summary>
        public static readonly DependencyProperty MarginRestrictionProperty;
        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty;
        /// <summary>
        /// When true, Moved is raised on each move step with that step's delta; when false, it is
        /// raised once at release with the summed delta.
        /// </summary>
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty;
        /// <summary>
        /// Called when a button goes down; a null value or a true result lets the drag start.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty;

        static MovingHelper()
        {
            MovedEvent = EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

            // Only Enabled has a change callback; the other properties are read when the element
            // loads or when a mouse handler runs.
            EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper),
                new UIPropertyMetadata(false, OnPropertyChanged));

            MoveByLeftMouseProperty = DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            MoveByRightMouseProperty = DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            ContainerTypeProperty = DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));
            AllowCaptureMouseProperty = DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));
            MarginRestrictionProperty = DependencyProperty.RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));

            SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            ConditionProperty = DependencyProperty.RegisterAttached("Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));
        }

        /// <summary>
        /// If the target is not a UIElement, nothing is added and no error is raised.
        /// </summary>
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            UIElement uie = d as UIElement;
            if (uie != null)
                uie.AddHandler(MovedEvent, handler);
        }

        public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            UIElement uie = d as UIElement;
            if (uie != null)
                uie.RemoveHandler(MovedEvent, handler);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetMoveByLeftMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByLeftMouseProperty);
        }

        public static void SetMoveByLeftMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }

        public static bool GetMoveByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByRightMouseProperty);
        }

        public static void SetMoveByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }

        public static ContainerTypes GetContainerType(DependencyObject obj)
        {
            return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
        }

        public static void SetContainerType(DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }

        public static bool GetAllowCaptureMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCaptureMouseProperty);
        }

        public static void SetAllowCaptureMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }

        public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj)
        {
            return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
        }

        public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }

        public static bool GetSubsribeOnPreviewEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
        }

        public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }

        public static bool GetPublishBoolEventContinuosly(DependencyObject obj)
        {
            return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
        }

        public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }

        public static Func<bool> GetCondition(DependencyObject obj)
        {
            return (Func<bool>)obj.GetValue(ConditionProperty);
        }

        public static void SetCondition(DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }

        /// <summary>
        /// Only a change to true does any work, and the element must be a FrameworkElement or the
        /// cast throws. Setting false detaches nothing, but OnMouseEvent checks Enabled, so no new
        /// drag can begin.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var el = (FrameworkElement)s;
            // Wiring waits for Loaded, so the button and preview flags are read at load time
            // rather than when Enabled is set. Flags therefore need to be in place before the
            // element loads.
            if ((bool)e.NewValue) el.Loaded += el_Loaded;
        }

        private static void el_Loaded(object s, RoutedEventArgs e1)
        {
            FrameworkElement el2 = (FrameworkElement)s;

            // With preview events, right-button moving takes priority in this block, and left is
            // wired here only when right is off.
            if (GetSubsribeOnPreviewEvents(el2))
            {
                if (GetMoveByRightMouse(el2))
                {
                    el2.PreviewMouseRightButtonDown += OnMouseEvent;
                    el2.PreviewMouseRightButtonUp += EndMouseCapture;
                    el2.PreviewMouseMove += OnMouseMove;
                }
                else if (GetMoveByLeftMouse(el2))
                {
                    el2.PreviewMouseLeftButtonDown += OnMouseEvent;
                    el2.PreviewMouseLeftButtonUp += EndMouseCapture;
                    el2.PreviewMouseMove += OnMouseMove;
                }
            }
            else
            {
                if (GetMoveByRightMouse(el2))
                {
                    el2.MouseRightButtonDown += OnMouseEvent;
                    el2.MouseRightButtonUp += EndMouseCapture;
                    el2.MouseMove += OnMouseMove;
                }
            }

            // When MoveByLeftMouse is set, left press and release are always bound to the bubbling
            // events, even if preview handlers were added above. MouseMove is added only without
            // right-button moving, because the right-button branches already subscribed a move
            // handler, and that handler checks the left flag too.
            if (GetMoveByLeftMouse(el2))
            {
                el2.MouseLeftButtonDown += OnMouseEvent;
                el2.MouseLeftButtonUp += EndMouseCapture;
                if (!GetMoveByRightMouse(el2)) el2.MouseMove += OnMouseMove;
            }
        }

        /// <summary>
        /// Start is the last seen screen position, TotalDelta the offset summed since the press,
        /// IsMoving whether a press began a drag, and IsMoved whether any step actually moved
        /// something.
        /// </summary>
        private static Point Start;
        private static Point TotalDelta;
        private static bool  IsMoving;
        private static bool IsMoved;

        /// <summary>
        /// With true, turns on moving the whole window across the screen with the left button. With
        /// false, it clears only MoveByLeftMouse and leaves Enabled and the Desktop container set.
        /// Returns the same window so calls can be chained.
        /// </summary>
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
            {
                MovingHelper.SetEnabled(wnd, true);
                MovingHelper.SetMoveByLeftMouse(wnd, true);
                MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
            }
            else
            {
                MovingHelper.SetMoveByLeftMouse(wnd, false);
            }
            return wnd;
        }

        /// <summary>
        /// With false nothing changes. With true it turns Enabled on if it is off, sets
        /// right-button moving and the Desktop container, and returns the window for chaining.
        /// </summary>
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window
        {
            if (condition )
            {
                if (!GetEnabled(wnd))
                {
                    MovingHelper.SetEnabled(wnd, true);
                }
                MovingHelper.SetMoveByRightMouse(wnd, true);
                MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
            }
            return wnd;
        }

        private static void OnMouseEvent(object o, MouseButtonEventArgs e)
        {
            var el = o as UIElement;
            if (GetEnabled(el))
            {
                // A null Condition counts as allowing the drag.
                if ((GetCondition(el) == null || GetCondition(el)()))
                {
                    // Capturing keeps move and release events coming to this element when the
                    // cursor leaves it during a fast drag.
                    if (GetAllowCaptureMouse(el)) el.CaptureMouse();
                    // Screen coordinates keep the reference point independent of the element being
                    // dragged.
                    Start = MousePositionProvider.GetMousePositionOnScreen();
                    TotalDelta = new Point();
                    IsMoving = true;
                }
            }
        }

        private static void OnMouseMove(object o, MouseEventArgs e)
        {
            var control = MousePositionProvider.GetMousePositionOnScreen();
            var el = (DependencyObject)o;

            // Since && binds tighter than ||, each flag is paired with its own button, and a move
            // with no matching button held does nothing but update Start.
            if (GetMoveByLeftMouse(el) && Mouse.LeftButton == MouseButtonState.Pressed ||
                (GetMoveByRightMouse(el) && Mouse.RightButton == MouseButtonState.Pressed)
                )
            {
                if (IsMoving)
                {
                    IsMoved = true;
                    // Offsets are measured from the previous move, not from the press. For
                    // example, Start (100,100) and cursor (105,98) give (5,-2), and Start then
                    // becomes (105,98).
                    var deltaX = control.X - Start.X;
                    var deltaY = control.Y - Start.Y;
                    var mElement = (FrameworkElement)o;
                    switch (GetContainerType(mElement))
                    {
                        // Grid and Parent both add the step to the margin's left and top, passing
                        // zero for right and bottom.
                        case ContainerTypes.Grid:
                        case ContainerTypes.Parent:
                            mElement.Margin = mElement.Margin.Shift(deltaX, deltaY, 0, 0);
                            break;
                        // Canvas.Left and Canvas.Top must already be set on the element, since
                        // their default is NaN and NaN plus the delta stays NaN.
                        case ContainerTypes.Canvas:
                            Canvas.SetLeft(mElement, Canvas.GetLeft(mElement) + deltaX);
                            Canvas.SetTop(mElement, Canvas.GetTop(mElement) + deltaY);
                            break;
                        // Desktop needs the element to be a Window, or the cast throws.
                        case ContainerTypes.Desktop:
                            ((Window)mElement).Left = ((Window)mElement).Left + deltaX;
                            ((Window)mElement).Top = ((Window)mElement).Top + deltaY;
                            break;

                    }
                    // TotalDelta is shifted by each step, so steps of (5,-2) and then (3,1) give
                    // (8,-1) for the event at release.
                    TotalDelta = TotalDelta.Shift(deltaX, deltaY);
                    // Restrictions run after the shift, so a step that pushes the margin below
                    // zero is pulled back in the same call.
                    MakeRestrictions(mElement);

                    if (GetPublishBoolEventContinuosly(el) )
                    {
                        // In continuous mode each event carries only this step's delta, not the
                        // running total.
                        var moveEvent = new MovedEventArgs { Delta = new Point(deltaX, deltaY), RoutedEvent = MovedEvent };

                        mElement.RaiseEvent(moveEvent);
                    }
                }
            }

            // Updated even when no drag is active, so Start always holds the latest cursor
            // position.
            Start = control;
        }

        private static void EndMouseCapture(object o, MouseButtonEventArgs e)
        {
            var el = o as FrameworkElement;

            // Release mirrors OnMouseEvent: capture is released only when AllowCaptureMouse let it
            // be taken.
            if (GetAllowCaptureMouse(el)) el.ReleaseMouseCapture();
            IsMoving = false;
            if (IsMoved)
            {
                IsMoved = false;
                if (!GetPublishBoolEventContinuosly(el))
                {
                    var moveEvent = new MovedEventArgs { Delta = TotalDelta, RoutedEvent = MovedEvent };
                    el.RaiseEvent(moveEvent);
                }
                // Marked handled only when something actually moved, so a plain click with no
                // movement still reaches other handlers.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only LeftTop does anything. A negative left or top margin is shifted by its own negated
        /// size, so a left of -7 is shifted by 7. Every other value returns unchanged.
        /// </summary>
        private static void MakeRestrictions(FrameworkElement element)
        {
            switch (GetMarginRestriction(element))
            {
                case MarginRestrictionTypes.None:
                    return;
                case MarginRestrictionTypes.LeftTop:
                    if (element.Margin.Left < 0)
                        element.ShiftMargin(-element.Margin.Left, 0);
                    if (element.Margin.Top < 0)
                        element.ShiftMargin(0, -element.Margin.Top);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// OnMouseMove treats Grid and Parent alike, Canvas uses the attached Canvas coordinates,
        /// and Desktop moves the window's screen position.
        /// </summary>
        public enum ContainerTypes
        {
            Grid,
            Canvas,
            Desktop,
            /// <summary>
            /// Any panel placing its child by the margin, like a Grid.
            /// </summary>
            Parent
        }

    }
}
