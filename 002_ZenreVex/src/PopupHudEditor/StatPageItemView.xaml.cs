/*
 * Forwards drags from this control's thumbs to a drag observer, taken from the DragObserver
 * property or else from the DataContext. Starting a drag adds a shadow, raises the parent's
 * z-index to 1 and reports the control's size; completing the drag removes both and notifies the
 * observer. Drag deltas are throttled to one per 50 ms and passed on rounded. Hovering shows the
 * selection border and hides the thumbs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for StatPageItemView.xaml
    /// </summary>
    public partial class StatPageItemView
    {
        public StatPageItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered in the static constructor with a default of false.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverThumbProperty;

        public bool IsMouseOverThumb
        {
            get => (bool) GetValue(IsMouseOverThumbProperty);
            set => SetValue(IsMouseOverThumbProperty, value);
        }

        public static readonly DependencyProperty DragObserverProperty;

        public IDragObserverViewModel DragObserver
        {
            get => (IDragObserverViewModel) GetValue(DragObserverProperty);
            set => SetValue(DragObserverProperty, value);
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first delta always passes the throttle.
        /// </summary>
        private DateTime _lastDragDeltaTime;

        static StatPageItemView()
        {
            IsMouseOverThumbProperty = DependencyProperty.Register("IsMouseOverThumb", typeof(bool),
                typeof(StatPageItemView), new PropertyMetadata(false));

            DragObserverProperty = DependencyProperty.Register(nameof(DragObserver), typeof(IDragObserverViewModel),
                typeof(StatPageItemView), new PropertyMetadata(null));
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            //нужно, чтобы не было тряски, когда здоровье диаграммы растет
            var timeSpan = DateTime.Now - _lastDragDeltaTime;
            // A delta arriving 30 ms after the last forwarded one is dropped; one arriving at 60
            // ms is forwarded and resets the timer.
            if (timeSpan.TotalMilliseconds < 50)
            {
                return;
            } 
            _lastDragDeltaTime = DateTime.Now;

            // The offsets go out with the sending thumb's horizontal and vertical alignment.
            GetDragObserver().OnDragDelta(e.HorizontalChange.RoundDeviation(), e.VerticalChange.RoundDeviation(),
                (sender as Thumb).HorizontalAlignment, (sender as Thumb).VerticalAlignment);
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.Effect = null;

            // ZIndex only affects direct children of a Panel, so it is set on the visual parent
            // rather than on this control.
            var parent = VisualTreeHelper.GetParent(this) as UIElement;
            if (parent != null)
                Panel.SetZIndex(parent, 0);

            GetDragObserver().OnDragCompleted();
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // The shadow is assigned only when no effect is set, so an existing effect is kept.
            if (this.Effect == null)
                this.Effect = (Effect) (sender as Thumb).FindResource("DraggingShadow");

            var parent = VisualTreeHelper.GetParent(this) as UIElement;
            if(parent != null)
                Panel.SetZIndex(parent, 1);

            GetDragObserver().OnDragStarted(ActualWidth, ActualHeight);
        }

        private IDragObserverViewModel GetDragObserver()
        {
            // An explicit DragObserver wins; otherwise the DataContext is used if it implements
            // the interface, else null.
            return DragObserver ?? DataContext as IDragObserverViewModel;
        }

        private void MainGrid_OnMouseEnter(object sender, MouseEventArgs e)
        {
            this.SelectionBorder.Opacity = 1;
            // Opacity 0 keeps the thumbs in layout and hit testing, so they can still be grabbed
            // while hidden.
            foreach (Thumb thumb in RootGrid.Children.OfType<Thumb>())
            {
                thumb.Opacity = 0;
            }
        }

        private void MainGrid_OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.SelectionBorder.Opacity = 0;
            foreach (Thumb thumb in RootGrid.Children.OfType<Thumb>())
            {
                thumb.Opacity = 1;
            }
        }
    }
}
