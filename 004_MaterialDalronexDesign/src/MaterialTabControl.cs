/*
 * Extends the WPF TabControl so that a rectangle from the template marks the selected tab header
 * and slides and resizes to each newly selected header. When selection changes, the content slides
 * and fades out, swaps, then slides back in, and newly created tabs can grow in from zero size.
 * OnApplyTemplate finds the marker, and the Loaded handler subscribes to SelectionChanged and
 * places the marker without animation. After that, the overridden OnSelectionChanged drives the
 * content animation and the SelectionChanged handler drives the marker animation. The
 * selectionMarker and prevSelectedIndex fields carry state between these calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace MaterialDalronexDesign {
    /// <summary>
    /// The template is expected to supply a Rectangle named PART_SelectionMarker and a
    /// ContentPresenter named PART_SelectedContentHost. Without the marker,
    /// UpdateSelectionMarkerBounds and the SelectionChanged handler return early.
    /// </summary>
    public class MaterialTabControl : TabControl, IMaterialItemsControl {
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty;
        public static readonly DependencyProperty SelectionMarkerBrushProperty;
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty;
        public static readonly DependencyProperty HeaderBackgroundBrushProperty;
        public static readonly DependencyProperty ContentBackgroundBrushProperty;
        public static readonly DependencyProperty HeaderSeparatorBrushProperty;
        public static readonly DependencyProperty HeaderCornerRadiusProperty;
        public static readonly DependencyProperty SelectionMarkerSizeProperty;
        public static readonly DependencyProperty EnableTabCreationAnimationProperty;

        Rectangle selectionMarker;
        /// <summary>
        /// AnimateSelection falls back to this duration when it is passed a durationMs of 0.
        /// </summary>
        const int DefaultSlideDurationMs = 150;

        /// <summary>
        /// The lookup runs again on each access and gives null before the template is applied or
        /// when the part is absent.
        /// </summary>
        ContentPresenter SelectedContentHost {
            get { return GetTemplateChild("PART_SelectedContentHost") as ContentPresenter; }
        }
        public bool EnableTabCreationAnimation {
            get { return (bool)GetValue(EnableTabCreationAnimationProperty); }
            set { SetValue(EnableTabCreationAnimationProperty, value); }
        }
        public double SelectionMarkerSize {
            get { return (double)GetValue(SelectionMarkerSizeProperty); }
            set { SetValue(SelectionMarkerSizeProperty, value); }
        }
        public int SelectionSwitchAnimDurationMs {
            get { return (int)GetValue(SelectionSwitchAnimDurationMsProperty); }
            set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }
        }
        public Brush SelectionMarkerBrush {
            get { return (Brush)GetValue(SelectionMarkerBrushProperty); }
            set { SetValue(SelectionMarkerBrushProperty, value); }
        }
        public bool IsContentSwitchAnimated {
            get { return (bool)GetValue(IsContentSwitchAnimatedProperty); }
            set { SetValue(IsContentSwitchAnimatedProperty, value); }
        }
        public Brush HeaderBackgroundBrush {
            get { return (Brush)GetValue(HeaderBackgroundBrushProperty); }
            set { SetValue(HeaderBackgroundBrushProperty, value); }
        }
        public Brush ContentBackgroundBrush {
            get { return (Brush)GetValue(ContentBackgroundBrushProperty); }
            set { SetValue(ContentBackgroundBrushProperty, value); }
        }
        public Brush HeaderSeparatorBrush {
            get { return (Brush)GetValue(HeaderSeparatorBrushProperty); }
            set { SetValue(HeaderSeparatorBrushProperty, value); }
        }
        public Thickness HeaderCornerRadius {
            get { return (Thickness)GetValue(HeaderCornerRadiusProperty); }
            set { SetValue(HeaderCornerRadiusProperty, value); }
        }
        /// <summary>
        /// The handler is attached in Loaded so that selections made during initial setup don't
        /// animate the marker; once loaded, the marker is placed at once from the current layout
        /// slot.
        /// </summary>
        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);
            Loaded += (a, b) => {
                SelectionChanged += OnSelectionChanged;
                UpdateSelectionMarkerBounds();
            };
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;
            if (selectionMarker == null) return;


            // For horizontal strips the marker is anchored left so Margin.Left acts as its x
            // offset; for a left strip it is anchored top so Margin.Top acts as its y offset.
            // Dock.Right sets neither alignment.
            if (TabStripPlacement == Dock.Top) {
                selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
            }
            if (TabStripPlacement == Dock.Bottom) {
                selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
            }
            if (TabStripPlacement == Dock.Left) {
                selectionMarker.VerticalAlignment = VerticalAlignment.Top;
            }
        }
        /// <summary>
        /// Index selected before the current change; comparing it with SelectedIndex picks the
        /// slide direction of the content.
        /// </summary>
        int prevSelectedIndex = 0;
        /// <summary>
        /// When the container for the selected item is prepared, it may not be laid out yet, so the
        /// marker is positioned once that tab item raises Loaded.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            if (object.Equals(item, SelectedItem)) {
                GetSelectedTabItem().Loaded += OnSelectedTabItemLoaded;
            }


        }

        void OnSelectedTabItemLoaded(object s, RoutedEventArgs e) {
            // The handler removes itself so it runs only for the first load of that tab item.
            UpdateSelectionMarkerBounds();
            (s as FrameworkElement).Loaded -= OnSelectedTabItemLoaded;
        }

        //------------------------------------------ selectionChanging

        bool isReordered = false;
        /// <summary>
        /// The base call swaps the presented content, so on the animated path it is deferred until
        /// the 75 ms slide-out has finished.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {

            // Before load, with animation off, or when either the old or the new index is -1, the
            // content switches immediately with no animation.
            if (!IsLoaded) {
                base.OnSelectionChanged(e);
                prevSelectedIndex = SelectedIndex;
                return;
            }

            if (!IsContentSwitchAnimated || prevSelectedIndex == -1) {
                base.OnSelectionChanged(e);
                prevSelectedIndex = SelectedIndex;
                return;
            }
            if (SelectedIndex == -1) {
                base.OnSelectionChanged(e);
                prevSelectedIndex = SelectedIndex;
                return;
            }


            System.Action act = () => {
                base.OnSelectionChanged(e);
            };
            // Moving from index 0 to 2 gives 0-2 < 0, so shiftX is 50: the old content slides from
            // 0 to -50, then the new content enters from 100 to 0. Moving from 2 to 0 gives -50,
            // sliding out to +50 and in from -100.
            int shiftX = prevSelectedIndex - SelectedIndex < 0 ? 50 : -50;

            // HoldEnd keeps the content invisible at opacity 0 until the fade-in after the swap
            // starts.
            SelectedContentHost.AnimateOpacity(75, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);
            AnimateSelection(SelectedContentHost, 0, -shiftX, () => {
                act();
                AnimateSelection(SelectedContentHost, 2 * shiftX, 0, null, 150, EasingMode.EaseOut);
                SelectedContentHost.AnimateOpacity(150, 0, 1, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);
            }, 75, EasingMode.EaseOut);


            // This is updated at once, not when the animation ends, so a further change within 75
            // ms compares against the new index.
            prevSelectedIndex = SelectedIndex;

        }

        //------------------------------------------
        void UpdateSelectionMarkerBounds() {
            if (selectionMarker == null) return;
            if (SelectedItem == null) return;

            TabItem tabItem = GetSelectedTabItem();
            if (tabItem == null) return;

            // The layout slot is the rectangle the tab panel assigned to the tab item, in the
            // panel's coordinates, so its Left or Top becomes the marker offset. Dock.Right gets
            // no update here.
            Rect bounds = LayoutInformation.GetLayoutSlot(tabItem);
            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom) {
                selectionMarker.Margin = new Thickness(bounds.Left, 0, 0, 0);
                selectionMarker.Width = bounds.Width;
            } else if (TabStripPlacement == Dock.Left) {
                selectionMarker.Margin = new Thickness(0, bounds.Top, 0, 0);
                selectionMarker.Height = bounds.Height;
            }
        }

        /// <summary>
        /// Runs after the overridden OnSelectionChanged has raised the event, and is attached only
        /// after load. A tab item that is not loaded yet, such as one just added, defers the marker
        /// move to its own Loaded event.
        /// </summary>
        void OnSelectionChanged(object s, SelectionChangedEventArgs e) {
            if (selectionMarker == null || SelectedItem == null) return;

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null) return;

            if (!selectedTabItem.IsLoaded) {
                selectedTabItem.LayoutTransform = new TranslateTransform(-150, 0);
                // For a newly created tab that is not being moved, the grow animation runs first
                // and the marker follows on its completion. If the grow animation is disabled and
                // null comes back, the marker moves immediately.
                if (!ItemsControlExentensions.GetIsMovingItem(this)) {
                    selectedTabItem.Loaded += (s1, e1) => {
                        if (AnimateTabCreationBounds(selectedTabItem, () => AnimateSelectionMarker()) == null)
                            AnimateSelectionMarker();
                    };
                } else {
                    // While an item is being moved, the grow animation is skipped and only the
                    // marker is animated once the tab loads.
                    selectedTabItem.Loaded += (s1, e1) => {
                        AnimateSelectionMarker();
                    };
                }
            } else {
                AnimateSelectionMarker();
            }
        }

        #region Public methods

        /// <summary>
        /// A default (all-zero) Rect means the bounds are taken from the selected tab's current
        /// layout slot, so an explicitly zero rectangle also falls back to that slot.
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds = default(Rect)) {
            // Any exception while reading the bounds or starting the animations is caught and
            // ignored, and the marker stays where it was.
            try {
                Rect curBounds = bounds != default(Rect) ? bounds : LayoutInformation.GetLayoutSlot(GetSelectedTabItem());
                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom) {
                    // FillBehavior.Stop releases Margin when the animation ends, and the Completed
                    // handler then stores the final value as the local margin. This lets later
                    // direct assignments, as in ShiftSelectionMarker, take effect.
                    var thicknessAnim = new ThicknessAnimation {
                        To = new Thickness(curBounds.Left, 0, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut } ,
                        FillBehavior = FillBehavior.Stop
                    };
                    thicknessAnim.Completed += (s, e) => {
                        selectionMarker.Margin = new Thickness(curBounds.Left, 0, 0, 0);
                    };
                    // The width animation keeps the default HoldEnd, so the animated width stays
                    // in force after it completes.
                    DoubleAnimation widthAnim = new DoubleAnimation() {
                        To = curBounds.Width,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut } ,
                    };
                    if (double.IsNaN(selectionMarker.Width))
                        widthAnim.From = 0;

                    selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, thicknessAnim);

                    // Width is animated only when both the target width and the marker's current
                    // width are numbers.
                    if (!double.IsNaN(curBounds.Width)
                        && !double.IsNaN(selectionMarker.Width))
                        selectionMarker.BeginAnimation(FrameworkElement.WidthProperty, widthAnim);
                }
                else if (TabStripPlacement == Dock.Right || TabStripPlacement == Dock.Left) {
                    var thicknessAnim = new ThicknessAnimation {
                        To = new Thickness(0, curBounds.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    thicknessAnim.Completed += (s, e) => {
                        selectionMarker.Margin = new Thickness(0, curBounds.Top, 0, 0);
                    };
                    DoubleAnimation heightAnim = new DoubleAnimation() {
                        To = curBounds.Height,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                    };
                    if (double.IsNaN(selectionMarker.Height))
                        heightAnim.From = 0;

                    selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, thicknessAnim);

                    if (!double.IsNaN(curBounds.Height)
                        && !double.IsNaN(selectionMarker.Height))
                        selectionMarker.BeginAnimation(FrameworkElement.HeightProperty, heightAnim);
                }
            }
            catch (Exception) {
            }
        }
        /// <summary>
        /// Returns the started animation, or null when creation animation is disabled or the strip
        /// is on the right; a non-null result tells the caller that onCompleted will be invoked.
        /// </summary>
        AnimationTimeline AnimateTabCreationBounds(TabItem tabItem, Action onCompleted = null) {
            if (!EnableTabCreationAnimation) return null;

            TranslateTransform offsetX = new TranslateTransform();
            // Replaces any existing render transform on the tab with an identity translation.
            tabItem.RenderTransform = offsetX;

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom) {
                // The MaxWidth limit grows from 0 to the tab's measured width over 300 ms, so the
                // header appears to expand. On completion the limit becomes infinite again,
                // letting the header size freely once the animation stops.
                var anim = new DoubleAnimation() {
                    From = 0,
                    To = tabItem.ActualWidth,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };
                anim.Completed += (s, e) => {
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (onCompleted != null) onCompleted();
                };
                tabItem.BeginAnimation(TabItem.MaxWidthProperty, anim);
                return anim;
            } else if (TabStripPlacement == Dock.Left) {
                var anim = new DoubleAnimation() {
                    From = 0,
                    To = tabItem.ActualHeight,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };
                anim.Completed += (s, e) => {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (onCompleted != null) onCompleted();
                };
                tabItem.BeginAnimation(TabItem.MaxHeightProperty, anim);
                return anim;
            }
            return null;
        }
        /// <summary>
        /// Returns null when the selected item has no generated container or when that container
        /// isn't a TabItem.
        /// </summary>
        public TabItem GetSelectedTabItem() {
            return this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as TabItem;
        }

        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds) {
            // The flag is true only while the extension performs the move.
            isReordered = true;
            ItemsControlExentensions.MoveItem(this, fromIndex, toIndex, finalSlotBounds);
            isReordered = false;
        }

        /// <summary>
        /// Offsets the current margin and zeroes Right and Bottom. For example, with Margin.Left at
        /// 120, dx = -30 leaves it at 90.
        /// </summary>
        public void ShiftSelectionMarker(double dx, double dy) {
            selectionMarker.Margin = new Thickness(
                        selectionMarker.Margin.Left + dx,
                        selectionMarker.Margin.Top + dy,
                        0, 0);
        }
        public void SetSelectionMarkerMargin(double left, double top) {
            selectionMarker.Margin = new Thickness(left, top, 0, 0);
        }
        #endregion

        //------------------------------------------
        #region Private methods
        void AnimateSelection(UIElement element, double from, double to, Action onCompleted = null, int durationMs = 0, EasingMode mode = EasingMode.EaseInOut) {
            // Each call installs a new transform that starts at from, so the slide-in after the
            // swap starts from the opposite side instead of continuing from where the slide-out
            // stopped.
            TranslateTransform transform = new TranslateTransform(from, 0);
            element.RenderTransform = transform;
            // The animation keeps the default HoldEnd, so the element stays translated to the to
            // value after it finishes.
            var anim = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs == 0 ? DefaultSlideDurationMs : durationMs)) {
                EasingFunction = new ExponentialEase { EasingMode = mode },
            };
            if (onCompleted != null)
                anim.Completed += (s, e) => {
                    onCompleted();
                };

            transform.BeginAnimation(TranslateTransform.XProperty, anim);
        }

        #endregion
        /// <summary>
        /// The defaults registered here are a marker size of 4, a 300 ms marker move, content and
        /// creation animations enabled, a light gray marker brush and no header, content or
        /// separator brushes.
        /// </summary>
        static MaterialTabControl() {
            HeaderCornerRadiusProperty = DependencyProperty.Register("HeaderCornerRadius", typeof(Thickness), typeof(MaterialTabControl), new PropertyMetadata(default(Thickness)));
            SelectionMarkerSizeProperty = DependencyProperty.Register("SelectionMarkerSize", typeof(double), typeof(MaterialTabControl), new PropertyMetadata(4.0));
            EnableTabCreationAnimationProperty = DependencyProperty.Register("EnableTabCreationAnimation", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
            SelectionSwitchAnimDurationMsProperty = DependencyProperty.Register("SelectionSwitchAnimDurationMs", typeof(int), typeof(MaterialTabControl), new PropertyMetadata(300));
            SelectionMarkerBrushProperty = DependencyProperty.Register("SelectionMarkerBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(Brushes.LightGray));
            IsContentSwitchAnimatedProperty = DependencyProperty.Register("IsContentSwitchAnimated", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
            HeaderBackgroundBrushProperty = DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
            ContentBackgroundBrushProperty = DependencyProperty.Register("ContentBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
            HeaderSeparatorBrushProperty = DependencyProperty.Register("HeaderSeparatorBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));


        }
    }
}
