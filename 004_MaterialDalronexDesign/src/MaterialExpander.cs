/*
 * Extends the WPF Expander with three styling dependency properties (arrow brush, clipping border
 * padding and arrow dock) for its template, and with handlers that animate opening and closing.
 * OnApplyTemplate looks up the header, arrow button and content border by name, and gives the
 * button a rotation transform once it has loaded. The open and close handlers then drive three
 * animations together: the header slides and fades, the content border's height grows or shrinks,
 * and the arrow turns. The handlers use the looked-up parts and ArrowRotator without null checks,
 * so the template and the button's Loaded handler must have run before them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign
{
    public class MaterialExpander : Expander
    {
        #region Private Members

        /// <summary>
        /// Names passed to GetTemplateChild; a template must name its elements exactly so for the
        /// matching fields to be filled.
        /// </summary>
        private string HeaderName = "HeaderSite";
        private string ExpanderButtonName = "ExpanderButton";
        private string ExpanderContentName = "ExpandSite";
        private string ContentContainerBorderName = "ContentContainerBorder";

        /// <summary>
        /// Created in the arrow button's Loaded handler and rotated between 0 (collapsed) and -180
        /// (expanded) by the animation handlers.
        /// </summary>
        private RotateTransform ArrowRotator;
        private FrameworkElement partHeader;
        private FrameworkElement partButton;
        private RowDefinition RowforBorderclipping;
        private Border partBorder;

        /// <summary>
        /// Duration in milliseconds shared by every expander animation: header slide, header fade,
        /// border height and arrow turn.
        /// </summary>
        private int _animationTime = 200;

        #endregion

        #region Public Implementations

        /// <summary>
        /// Identifies the <see cref="ExpanderArrowBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpanderArrowBrushProperty =
            DependencyProperty.Register("ExpanderArrowBrush", typeof(Brush), typeof(MaterialExpander), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Gets or sets the Brush used to render the Expander Arrow.
        /// </summary>
        public Brush ExpanderArrowBrush
        {
            get { return (Brush)GetValue(ExpanderArrowBrushProperty); }
            set { SetValue(ExpanderArrowBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ClippingBorderPadding"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ClippingBorderPaddingProperty =
            DependencyProperty.Register("ClippingBorderPadding", typeof(Thickness), typeof(MaterialExpander), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// Gets or sets the Padding for the Clipping Border.
        /// </summary>
        public Thickness ClippingBorderPadding
        {
            // Defaults to a zero Thickness on all four sides.
            get { return (Thickness)GetValue(ClippingBorderPaddingProperty); }
            set { SetValue(ClippingBorderPaddingProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ArrowDock"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ArrowDockProperty =
            DependencyProperty.Register("ArrowDock", typeof(Dock), typeof(MaterialExpander), new PropertyMetadata(Dock.Right));

        /// <summary>
        /// Gets or sets the Dock of the arrow.
        /// </summary>
        public Dock ArrowDock
        {
            // Defaults to Dock.Right.
            get { return (Dock)GetValue(ArrowDockProperty); }
            set { SetValue(ArrowDockProperty, value); }
        }

        #endregion

        #region Protected Implementations

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is null if the template lacks that name or, because of the `as` cast,
            // holds another element type.
            partHeader = GetTemplateChild(HeaderName) as FrameworkElement;
            partButton = GetTemplateChild(ExpanderButtonName) as FrameworkElement;
            partBorder = GetTemplateChild(ContentContainerBorderName) as Border;

            if (partButton != null)
            {
                // Waits for Loaded because ActualWidth and ActualHeight are still 0 before layout;
                // a 24x24 button, for example, gets a rotation centre of (12,12). The start angle
                // matches IsExpanded, so an expander that starts open shows the arrow already
                // turned. If Loaded fires again, a new transform replaces the old one.
                partButton.Loaded += delegate
                {
                    ArrowRotator = new RotateTransform(IsExpanded ? -180 : 0, partButton.ActualWidth / 2, partButton.ActualHeight / 2);
                    partButton.RenderTransform = ArrowRotator;
                };
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown" /> routed event by performing the toggle operation or focusing the control.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) { }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.PreviewMouseLeftButtonDown" /> event by performing the toggle operation or focusing the control.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) { }
        #endregion

        #region Animations

        private void DoAnimateOpen(object sender, RoutedEventArgs e)
        {
            // Before the control is loaded, parts have no layout size and ArrowRotator may not
            // exist yet, so no animation is started.
            if (!IsLoaded)
            {
                return;
            }

            // Visible first, so the border takes part in layout while its height animates up from
            // 0.
            partBorder.Visibility = Visibility.Visible;

            // Measuring with unbounded size puts the header's natural height in DesiredSize; with
            // a 40-pixel header, it slides from Y=-40 to 0 and the border grows from 0 to 40.
            partHeader.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            var translator = new TranslateTransform();
            partHeader.RenderTransform = translator;
            var headerSlidedown = new DoubleAnimation(-(partHeader.DesiredSize.Height), 0, TimeSpan.FromMilliseconds(_animationTime)) { EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut } };
            translator.BeginAnimation(TranslateTransform.YProperty, headerSlidedown);
            // HoldEnd keeps the header at full opacity after the fade.
            partHeader.AnimateOpacity(_animationTime, 0, 1, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);

            // FillBehavior.Stop releases Height when the animation ends, and Completed then sets
            // NaN (Auto), so the border sizes to its content instead of keeping the animated
            // value.
            var heightanimation = new DoubleAnimation(0, partHeader.DesiredSize.Height, TimeSpan.FromMilliseconds(_animationTime))
            {
                FillBehavior = FillBehavior.Stop
            };
            heightanimation.Completed += delegate
            {
                partBorder.Height = double.NaN;
            };
            partBorder.BeginAnimation(HeightProperty, heightanimation);

            // Only a target angle is given, so the turn starts from the arrow's current angle,
            // even if a close animation is still running.
            var animationArrow = new DoubleAnimation(-180, TimeSpan.FromMilliseconds(_animationTime))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            ArrowRotator.BeginAnimation(RotateTransform.AngleProperty, animationArrow);
            // Marks the routed event handled so it goes no further along its route.
            e.Handled = true;
        }

        private void DoAnimateClose(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }

            // A fresh transform at Y=0 replaces the one from opening; the slide below runs from
            // there to minus the header's rendered height.
            var translator = new TranslateTransform(0, 0);
            partHeader.RenderTransform = translator;

            var headerSlidedown = new DoubleAnimation(-(partHeader.ActualHeight), TimeSpan.FromMilliseconds(_animationTime))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseIn
                }
            };
            translator.BeginAnimation(TranslateTransform.YProperty, headerSlidedown);
            // Fades from 1 to 0 and holds 0 until a later open animates opacity again.
            partHeader.AnimateOpacity(_animationTime, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);

            // With the default HoldEnd fill, the border stays at height 0 after the animation, and
            // Completed then collapses it; the next open's height animation replaces this held
            // value.
            var heightanimation = new DoubleAnimation(partBorder.ActualHeight, 0, TimeSpan.FromMilliseconds(_animationTime))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseIn
                }
            };
            heightanimation.Completed += delegate
            {
                partBorder.Visibility = Visibility.Collapsed;
            };
            partBorder.BeginAnimation(HeightProperty, heightanimation);

            // Turns back to 0 from wherever the arrow currently is.
            var animationArrow = new DoubleAnimation(0, TimeSpan.FromMilliseconds(_animationTime))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            ArrowRotator.BeginAnimation(RotateTransform.AngleProperty, animationArrow);
            e.Handled = true;
        }
        #endregion

        #region Workarond Implementations

        /// <summary>
        /// Sets the border's visibility to match IsExpanded at once, without animating; nothing
        /// changes when the template has no border part.
        /// </summary>
        private void DoShowContainerBorder(object sender, RoutedEventArgs e)
        {
            if (partBorder != null)
            {
                if (IsExpanded)
                {
                    partBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    partBorder.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion
    }
}
