/*
 * Paints a hue spectrum into the slider's template rectangle and turns the slider value into a
 * fully saturated, full-brightness color in SelectedColor. When the template is applied, the
 * control finds the rectangle, builds a vertical gradient from ColorHelper's HSV color list, and
 * replays the current value so SelectedColor is set before the user moves the thumb. Each later
 * value change recomputes the color.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;

namespace ZenreVex.Common
{
    [TemplatePart(Name = PART_SpectrumDisplay, Type = typeof(Rectangle))]
    public class ColorSpectrumSlider : Slider
    {
        private const string PART_SpectrumDisplay = "PART_SpectrumDisplay";
        private Rectangle spectrumRectangle;
        private LinearGradientBrush SpectrumBrush;

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorSpectrumSlider), new PropertyMetadata(Colors.Transparent));

        static ColorSpectrumSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSpectrumSlider), new FrameworkPropertyMetadata(typeof(ColorSpectrumSlider)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            spectrumRectangle = (Rectangle)GetTemplateChild(PART_SpectrumDisplay);
            CreateSpectrumBrush();
            // NaN stands in for the missing previous value, so SelectedColor is computed from the
            // starting Value.
            OnValueChanged(double.NaN, Value);
        }

        private void CreateSpectrumBrush()
        {
            SpectrumBrush = new LinearGradientBrush();
            SpectrumBrush.StartPoint = new Point(0.5, 0);
            SpectrumBrush.EndPoint = new Point(0.5, 1);
            SpectrumBrush.ColorInterpolationMode = ColorInterpolationMode.SRgbLinearInterpolation;

            List<Color> colors = ColorHelper.GenerateHsvSpectrum();
            // The stops are spaced evenly from 0. With 4 colors they sit at 0, 0.25, 0.5 and 0.75.
            double stopsDistance = 1.0 / colors.Count;
            int i;
            for (i = 0; i < colors.Count; i++)
            {
                SpectrumBrush.GradientStops.Add(new GradientStop(colors[i], i * stopsDistance));
            }

            // Moving the last stop to offset 1 makes the gradient reach the far end of the
            // rectangle.
            SpectrumBrush.GradientStops[i - 1].Offset = 1;
            spectrumRectangle.Fill = SpectrumBrush;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            // The hue runs opposite to the value: a value of 0 gives hue 360, and a value of 90
            // gives hue 270.
            SelectedColor = ColorHelper.ConvertHsvToRgb(360.0 - newValue, 1, 1);
        }
    }
}
