namespace ZenreVex.Common {
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using global::Common;

    /// <summary>
    /// Contains the Enable property which can be added to any ContextMenu tag.
    /// This causes the location where the menu is about to be popped up to be
    /// calculated and saved in the property 'OpenLocationPoint'.  The location
    /// will be a Point type object that is relative to the control that it will
    /// be displayed next to (traditionally, the element that the menu is attached
    /// to).
    /// </summary>
    public class ContextMenuLocationTracker {
        
        /// <summary>
        /// Enabled Dependency Property
        /// </summary>
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
                "Enable", typeof(bool), typeof(ContextMenuLocationTracker),
                new PropertyMetadata(false, (d, e) => 
                {
                    // Any other element type can carry the property, but only a ContextMenu gets
                    // the handler attached.
                    var menu = d as ContextMenu;

                    if (menu != null) {
                        // Only true subscribes; false or any other value unsubscribes, so turning
                        // the flag off stops tracking.
                        if (e.NewValue is bool && (bool)e.NewValue == true) {

                            menu.Opened += RaiseContextMenuOpened;
                        } else {
                            menu.Opened -= RaiseContextMenuOpened;
                        }
                    }
                })
        );

        /// <summary>
        /// OpenLocationPoint Dependency Property
        /// </summary>
        public static readonly DependencyProperty OpenLocationPointProperty =
        DependencyProperty.RegisterAttached(
                "OpenLocationPoint", typeof(Point), typeof(ContextMenuLocationTracker),
                new PropertyMetadata(new Point()) 
                  
            );

        /// Gets the Enable property.  This dependency property
        /// indicates whether a right-click should cause the coordinates to be stored
        /// or not.
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        /// Sets the Enable property.  This dependency property
        /// indicates whether a right-click should cause the coordinates to be stored
        /// or not.
        public static void SetEnable(DependencyObject obj, bool value) {
            obj.SetValue(EnableProperty, value);
        }

        /// Gets the OpenLocationPoint property.  This dependency property
        /// indicates the point to place the menu when it is opened.
        public static Point GetOpenLocationPoint(DependencyObject obj) {
            return (Point)obj.GetValue(OpenLocationPointProperty);
        }

        /// <summary>
        /// Sets the OpenLocationPoint property.
        /// </summary>
        public static void SetOpenLocationPoint(DependencyObject obj, Point value) {
            obj.SetValue(OpenLocationPointProperty, value);
        }

        static void RaiseContextMenuOpened(object sender, RoutedEventArgs e) {
            // Opened is routed, so a nested menu or item can raise it through this menu; only the
            // menu's own event is recorded.
            if (sender != e.OriginalSource)
                return;
            var menu = e.OriginalSource as ContextMenu;
            if (menu == null)
                return;

            // The point is taken relative to PlacementTarget, so it matches the element the menu
            // opens next to, not the menu itself.
            var point = Mouse.GetPosition(menu.PlacementTarget);
            if (menu.PlacementTarget is ScrollViewer) {
                var scrollViewer = (ScrollViewer) menu.PlacementTarget;
                // Inside a ScrollViewer the point is moved by the scroll offsets, giving a
                // position in content space. With a mouse at (10, 20) and offsets (100, 50), the
                // stored point is shifted by (100, 50) before saving.
                point = point.Shift(scrollViewer.ContentHorizontalOffset, scrollViewer.VerticalOffset);
            }
            // The point is stored on the menu, so it is read back with GetOpenLocationPoint on the
            // menu, not on the target.
            SetOpenLocationPoint(menu, point);
        }
    }    
}
