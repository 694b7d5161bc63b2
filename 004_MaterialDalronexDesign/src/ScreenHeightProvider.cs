/*
 * Markup extension that returns the primary screen height multiplied by Ratio, computed when the
 * XAML applies it; Ratio defaults to zero.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace MaterialDalronexDesign
{
    public class ScreenHeightProvider : MarkupExtension
    {
        public double Ratio { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return SystemParameters.PrimaryScreenHeight*Ratio;
        }
    }
}
