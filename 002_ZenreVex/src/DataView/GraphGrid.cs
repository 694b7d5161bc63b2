/*
 * Draws a chart grid: vertical and horizontal lines at fractional offsets across a plot area, each
 * with an optional text title below it or to its right. The plot area is the rendered size minus a
 * fixed strip on the right and at the bottom, where the titles go. Three brush properties back
 * three lazily built pens, and each line's highlight and main-axis flags pick which pen draws it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class GraphGrid : FrameworkElement
    {
        /// <summary>
        /// Assigning a new list triggers a re-render through AffectsRender; adding to or editing
        /// the existing list does not, because the property value itself stays the same.
        /// </summary>
        public static readonly DependencyProperty VerticalLinesProperty = DependencyProperty.Register(
            "VerticalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HorizontalLinesProperty = DependencyProperty.Register(
            "HorizontalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Brush1 is read only to build Pen1, the pen for ordinary lines.
        /// </summary>
        public static readonly DependencyProperty Brush1Property = DependencyProperty.Register(
            "Brush1", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        private Pen _pen1;

        /// <summary>
        /// Brush2 builds Pen2 for highlighted lines and is also the brush for titles that are not
        /// highlighted.
        /// </summary>
        public static readonly DependencyProperty Brush2Property = DependencyProperty.Register(
            "Brush2", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        private Pen _pen2;

        /// <summary>
        /// Brush3 builds Pen3 for main-axis lines and also colours highlighted titles.
        /// </summary>
        public static readonly DependencyProperty Brush3Property = DependencyProperty.Register(
            "Brush3", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        private Pen _pen3;

        public List<GraphGridLineData> VerticalLines
        {
            get { return (List<GraphGridLineData>)GetValue(VerticalLinesProperty); }
            set { SetValue(VerticalLinesProperty, value); }
        }

        public List<GraphGridLineData> HorizontalLines
        {
            get { return (List<GraphGridLineData>)GetValue(HorizontalLinesProperty); }
            set { SetValue(HorizontalLinesProperty, value); }
        }

        public Brush Brush1
        {
            get { return (Brush)GetValue(Brush1Property); }
            set { SetValue(Brush1Property, value); }
        }

        public Brush Brush2
        {
            get { return (Brush)GetValue(Brush2Property); }
            set { SetValue(Brush2Property, value); }
        }

        public Brush Brush3
        {
            get { return (Brush)GetValue(Brush3Property); }
            set { SetValue(Brush3Property, value); }
        }

        /// <summary>
        /// Built from Brush1 at 0.5 px on first read, frozen so WPF treats it as immutable, then
        /// returned as is on every later read, even if Brush1 has changed since.
        /// </summary>
        public Pen Pen1
        {
            get
            {
                if (_pen1 == null)
                {
                    {
                        _pen1 = new Pen(Brush1, 0.5);
                        _pen1.Freeze();
                    }
                }
                return _pen1;
            }
        }

        public Pen Pen2
        {
            get
            {
                if (_pen2 == null)
                {
                    {
                        _pen2 = new Pen(Brush2, 0.5);
                        _pen2.Freeze();
                    }
                }
                return _pen2;
            }
        }

        /// <summary>
        /// Pen3 is 1 px wide, twice the width of Pen1 and Pen2.
        /// </summary>
        public Pen Pen3
        {
            get
            {
                if (_pen3 == null)
                {
                    _pen3 = new Pen(Brush3, 1);
                    _pen3.Freeze();
                }
                return _pen3;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The 50 px strip on the right holds horizontal-line titles and the 20 px strip at the
            // bottom holds vertical-line titles; for example, a 450×320 element gives a 400×300
            // plot area.
            var headers = new Size(50, 20);
            var canvasSize = new Size(RenderSize.Width - headers.Width, RenderSize.Height - headers.Height);

            // Only VerticalLines is checked for null here; a null HorizontalLines is treated as
            // empty.
            if (VerticalLines == null)
                return;

            foreach (var lineData in VerticalLines)
            {
                // The highlight flag wins over the main-axis flag: a line with both flags gets
                // Pen2, and a line with neither gets Pen1.
                var pen = lineData.IsHighlightedAxe ? Pen2 : lineData.IsMainAxe ? Pen3 : Pen1;
                // Offset is a fraction of the plot width, so offset 0.25 on a 400 px plot draws
                // the line at x = 100, from the top to the bottom of the plot area.
                drawingContext.DrawLine(pen,
                    new Point(lineData.Offset * canvasSize.Width, 0),
                    new Point(lineData.Offset * canvasSize.Width, canvasSize.Height));
                if (lineData.Title != null)
                {
                    var brush = lineData.IsTitleHighlighed ? Brush3 : Brush2;
                    var text = GetFormattedText(lineData.Title, brush, 12);
                    // The title is centred on the line's x and placed 5 px below the plot area,
                    // inside the bottom strip.
                    drawingContext.DrawText(text,
                        new Point(lineData.Offset * canvasSize.Width - text.Width / 2,
                            canvasSize.Height + 5));
                }
            }

            foreach (var lineData in HorizontalLines ?? new List<GraphGridLineData>())
            {
                var pen = lineData.IsHighlightedAxe ? Pen2 : lineData.IsMainAxe ? Pen3 : Pen1;
                // Offset is measured down from the top, because WPF y grows downward, so offset
                // 0.5 on a 300 px plot draws the line at y = 150.
                drawingContext.DrawLine(pen,
                    new Point(0, canvasSize.Height * lineData.Offset),
                    new Point(canvasSize.Width, canvasSize.Height * lineData.Offset));
                if (lineData.Title != null)
                {
                    var brush = lineData.IsTitleHighlighed ? Brush3 : Brush2;
                    var text = GetFormattedText(lineData.Title, brush, 12);
                    // The title sits 5 px right of the plot area and is centred vertically on the
                    // line by subtracting half its height.
                    drawingContext.DrawText(text,
                        new Point(canvasSize.Width + 5,
                            canvasSize.Height * lineData.Offset - text.Height / 2));
                }
            }
        }

        /// <summary>
        /// Builds left-to-right text in the Roboto font with the invariant culture, so titles are
        /// measured and drawn the same way whatever the system culture.
        /// </summary>
        private FormattedText GetFormattedText(string text, Brush brush, double size)
        {
            var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                FontProvider.Roboto, size, brush);
            return formattedText;
        }
    }
}
