/*
 * Draws a click ripple: on a left-button press an ellipse placed at the pointer fades from full to
 * half opacity while scaling from 1 to AnimationScale, and on release it fades to zero. Initialize
 * builds a clipping Border that holds the ellipse, then attaches the two handlers to one mouse
 * source: a named element, the templated parent, or the decorator itself. The handlers share the
 * ellipse and its two transforms, which exist before any handler is attached. AllowInkEffect is
 * read once at that point, while EnableInkEffect is checked on every press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public class InkEffectControl : Decorator
    {
        #region Vars

        /// <summary>
        /// Ripple shape; its width and height are set on each press and stay unscaled, and the
        /// growth comes from scaleTransform.
        /// </summary>
        private Ellipse ellipse;
        /// <summary>
        /// Places the ellipse's top-left corner at the press point; it is applied after the scale
        /// in the transform group.
        /// </summary>
        private TranslateTransform translateTransform;
        private ScaleTransform scaleTransform;
        private Border content;

        #endregion

        #region DependencyProps

        public static readonly DependencyProperty EnableInkEffectProperty = DependencyProperty.Register(
            "EnableInkEffect", typeof(bool), typeof(InkEffectControl), new PropertyMetadata(true));

        /// <summary>
        /// Name resolved with FindName during initialization; when set it takes precedence over the
        /// templated-parent and self sources, and a name that resolves to no UIElement throws.
        /// </summary>
        public static readonly DependencyProperty MouseEventsProviderNameProperty = DependencyProperty.Register(
            "MouseEventsProviderName", typeof(string), typeof(InkEffectControl), new PropertyMetadata((PropertyChangedCallback) null));

        /// <summary>
        /// Inherited attached flag read once in Initialize; false, set here or inherited from an
        /// ancestor, leaves the control with no handlers at all.
        /// </summary>
        public static readonly DependencyProperty AllowInkEffectProperty = DependencyProperty.RegisterAttached(
            "AllowInkEffect", typeof(bool), typeof(InkEffectControl),
            new FrameworkPropertyMetadata(true) {Inherits = true});

        public static readonly DependencyProperty InkBrushProperty = DependencyProperty.Register("InkBrush",
            typeof(Brush), typeof(InkEffectControl), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Values below 0.01, including the default 0, make the press handler derive the size from
        /// the control's actual size.
        /// </summary>
        public static readonly DependencyProperty InitialInkSizeProperty = DependencyProperty.Register(
            "InitialInkSize", typeof(double), typeof(InkEffectControl), new PropertyMetadata(0.0));

        /// <summary>
        /// Final scale factor of the ellipse; the derived size is also divided by it, so the fully
        /// scaled ripple reaches the intended extent.
        /// </summary>
        public static readonly DependencyProperty AnimationScaleProperty = DependencyProperty.Register(
            "AnimationScale", typeof(double), typeof(InkEffectControl), new PropertyMetadata(20.0));

        public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.Register(
            "AnimationDurationMs", typeof(int), typeof(InkEffectControl), new PropertyMetadata(300));

        /// <summary>
        /// Fraction of the larger side that the fully grown ripple spans when IsShownOnWholeControl
        /// is false.
        /// </summary>
        public static readonly DependencyProperty MaxInkSpaceRatioProperty = DependencyProperty.Register(
            "MaxInkSpaceRatio", typeof(double), typeof(InkEffectControl), new PropertyMetadata(0.9));

        /// <summary>
        /// When true, the derived size is large enough for the ripple to cover the whole control
        /// from the press point.
        /// </summary>
        public static readonly DependencyProperty IsShownOnWholeControlProperty = DependencyProperty.Register(
            "IsShownOnWholeControl", typeof(bool), typeof(InkEffectControl), new PropertyMetadata(false));


        public bool EnableInkEffect
        {
            get { return (bool) GetValue(EnableInkEffectProperty); }
            set { SetValue(EnableInkEffectProperty, value); }
        }

        public string MouseEventsProviderName
        {
            get { return (string) GetValue(MouseEventsProviderNameProperty); }
            set { SetValue(MouseEventsProviderNameProperty, value); }
        }

        public static bool GetAllowInkEffect(DependencyObject obj)
        {
            return (bool) obj.GetValue(AllowInkEffectProperty);
        }

        public static void SetAllowInkEffect(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowInkEffectProperty, value);
        }

        public Brush InkBrush
        {
            get { return (Brush) GetValue(InkBrushProperty); }
            set { SetValue(InkBrushProperty, value); }
        }

        public double InitialInkSize
        {
            get { return (double) GetValue(InitialInkSizeProperty); }
            set { SetValue(InitialInkSizeProperty, value); }
        }

        public double AnimationScale
        {
            get { return (double) GetValue(AnimationScaleProperty); }
            set { SetValue(AnimationScaleProperty, value); }
        }

        public int AnimationDurationMs
        {
            get { return (int) GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public double MaxInkSpaceRatio
        {
            get { return (double) GetValue(MaxInkSpaceRatioProperty); }
            set { SetValue(MaxInkSpaceRatioProperty, value); }
        }

        public bool IsShownOnWholeControl
        {
            get { return (bool) GetValue(IsShownOnWholeControlProperty); }
            set { SetValue(IsShownOnWholeControlProperty, value); }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs after the markup has set the properties, so MouseEventsProviderName and
        /// AllowInkEffect are already readable in Initialize.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Initialize();
        }

        void Initialize()
        {
            // Unless it is its own mouse events source, the decorator takes no hits, so input passes
            // to the elements underneath and the effect never swallows clicks.
            IsHitTestVisible = false;

            content = new Border();
            // Clips the grown ellipse to the control's bounds.
            content.ClipToBounds = true;

            Child = content;

            ellipse = new Ellipse();

            ellipse.Opacity = 0;
            // The brush is read only here, so the ellipse keeps the InkBrush value present at
            // initialization.
            ellipse.Fill = InkBrush;
            // Top-left alignment makes the translation an absolute offset from the control's
            // corner.
            ellipse.HorizontalAlignment = HorizontalAlignment.Left;
            ellipse.VerticalAlignment = VerticalAlignment.Top;

            scaleTransform = new ScaleTransform();
            translateTransform = new TranslateTransform();

            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(scaleTransform);
            transformGroup.Children.Add(translateTransform);

            ellipse.RenderTransform = transformGroup;
            // Scaling about the centre makes the ripple grow evenly around its unscaled position.
            ellipse.RenderTransformOrigin = new Point(0.5, 0.5);

            content.Child = ellipse;

            // A transparent background, unlike a null one, lets the Border take hits when the
            // decorator is its own mouse source.
            content.Background = Brushes.Transparent;

            if (!GetAllowInkEffect(this)) return;

            if (MouseEventsProviderName != null)
            {
                var element = FindName(MouseEventsProviderName) as UIElement;
                if (element == null)
                    throw new ArgumentException(string.Format("Can't find element with name \"{0}\"",
                        MouseEventsProviderName));

                element.PreviewMouseLeftButtonDown += this_OnPreviewMouseDown;
                element.PreviewMouseLeftButtonUp += this_OnPreviewMouseUp;
            }
            else
            {
                // Inside a control template the templated parent supplies the mouse events; a
                // parent that is not a UIElement leaves the effect unwired.
                if (TemplatedParent != null)
                {
                    if (!(TemplatedParent is UIElement)) return;
                    (TemplatedParent as UIElement).PreviewMouseLeftButtonDown += this_OnPreviewMouseDown;
                    (TemplatedParent as UIElement).PreviewMouseLeftButtonUp += this_OnPreviewMouseUp;
                }
                else
                {
                    // Standalone use: the decorator becomes its own hit target and reverses the
                    // default set at the top.
                    IsHitTestVisible = true;
                    PreviewMouseLeftButtonDown += this_OnPreviewMouseDown;
                    PreviewMouseLeftButtonUp += this_OnPreviewMouseUp;
                }
            }
        }

        #endregion

        #region Handlers

        private void this_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (!EnableInkEffect) return;

            if (!(e.OriginalSource is UIElement)) return;

            // If either the logical or the visual parent check returns true, no ripple is drawn;
            // each check is given the sender and a Popup stop condition.
            if ((e.OriginalSource as UIElement).ContainsLogicalParentUntil(sender as UIElement, x => x is Popup) ||
                (e.OriginalSource as UIElement).ContainsParentUntil(sender as UIElement, x => x is Popup)) return;

            // The position is taken relative to this control, not the sender, because the ellipse
            // is laid out in this control's coordinates.
            var currentPos = Mouse.GetPosition(this);
            translateTransform.X = currentPos.X;
            translateTransform.Y = currentPos.Y;

            var inkSize = InitialInkSize;
            // Example, whole-control mode: a 200x100 control, a press at (150,50) and scale 20
            // give (100 + max(0,50) + 20)*2/20 = 17, which grows to 340 across. Otherwise, with
            // ratio 0.9: round(200*0.9/20) = 9, which grows to 180, 90% of the larger side.
            if (inkSize < 0.01)
            {
                if (IsShownOnWholeControl)
                    inkSize = (Math.Max(ActualHeight, ActualWidth)/2 +
                               Math.Max(Math.Abs(ActualHeight/2 - currentPos.Y),
                                   Math.Abs(ActualWidth/2 - currentPos.X)) +
                               Math.Max(ActualHeight, ActualWidth)*0.1)*2/AnimationScale;
                else
                    inkSize = Math.Round(Math.Max(ActualHeight, ActualWidth)*MaxInkSpaceRatio/AnimationScale);
            }

            // Width and height are capped separately by the control's actual size, so the ellipse
            // may become an oval.
            ellipse.Width = Math.Min(ActualWidth, inkSize);
            ellipse.Height = Math.Min(ActualHeight, inkSize);


            // Every press restarts from opacity 1 and scale 1 and replaces any running animation.
            var xAnimation =
                new DoubleAnimation(1, 0.5, TimeSpan.FromMilliseconds(AnimationDurationMs));

            ellipse.BeginAnimation(UIElement.OpacityProperty, xAnimation);

            var animation =
                new DoubleAnimation(1, AnimationScale, TimeSpan.FromMilliseconds(AnimationDurationMs));
            // A single animation drives both axes, so both scale by the same factor.
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
        }

        private void this_OnPreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // With no From value, the fade starts at whatever opacity the press animation has
            // reached and lasts 1.5 times the press duration.
            var animation = new DoubleAnimation
            {
                To = 0.0,
                Duration = TimeSpan.FromMilliseconds(AnimationDurationMs*1.5)
            };

            ellipse.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        #endregion
    }
}
