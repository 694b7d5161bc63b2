/*
 * Draws an indeterminate spinner: OnRender strokes a three-quarter arc centred in the control, and
 * a RotateTransform about the centre turns it. The animation starts on each Loaded and is removed
 * on Unloaded. Thickness sets both the pen width and how far the arc is drawn in from the edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign.Controls
{
    /// <summary>
    /// Indeterminate progress ring: a three-quarter arc in the Foreground brush that turns once a
    /// second while the control is loaded.
    /// </summary>
    public class MaterialProgressRing : Control
    {
        /// <summary>
        /// AffectsRender makes a change of Thickness redraw the arc.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(MaterialProgressRing),
                new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsRender));

        private readonly RotateTransform rotation = new RotateTransform();

        public MaterialProgressRing()
        {
            Width = 40;
            Height = 40;
            Foreground = Brushes.DodgerBlue;
            // The origin (0.5, 0.5) turns the ring about its centre instead of its top-left
            // corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = rotation;
            // Each Loaded starts a new 0 to 360 degree animation of one second that repeats with
            // no end.
            Loaded += (s, e) => rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
            // Passing null removes the animation, so it stops running while the control is out of
            // the tree.
            Unloaded += (s, e) => rotation.BeginAnimation(RotateTransform.AngleProperty, null);
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Half the pen lies outside the radius: a 40 by 40 ring with Thickness 3 gets a radius
            // of 18.5, and its stroke reaches exactly to the edge at 20.
            double radius = (Math.Min(ActualWidth, ActualHeight) - Thickness) / 2;
            // A control too small for its pen draws nothing.
            if (radius <= 0)
                return;

            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var figure = new PathFigure { StartPoint = new Point(center.X, center.Y - radius) };
            // From twelve o'clock clockwise to nine o'clock.
            figure.Segments.Add(new ArcSegment(new Point(center.X - radius, center.Y), new Size(radius, radius), 0, true, SweepDirection.Clockwise, true));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            // The fill is null so only the stroke shows, and round caps soften both ends of the
            // arc.
            drawingContext.DrawGeometry(null, new Pen(Foreground, Thickness) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round }, geometry);
        }
    }
}
