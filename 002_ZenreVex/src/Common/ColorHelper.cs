/*
 * Converts hue, saturation and brightness into opaque WPF colours using the six-sector HSV
 * formula, and builds a coarse hue-circle list from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public static class ColorHelper
    {
        /// <summary>
        /// The colors of the hue circle at full saturation and brightness, every 60 degrees from
        /// 0 to 360 (red to red).
        /// </summary>
        public static List<Color> GenerateHsvSpectrum()
        {
            var colors = new List<Color>();
            // Gives seven stops, 0 to 360. ConvertHsvToRgb folds 360 to hue 0, so the list starts
            // and ends with red.
            for (int hue = 0; hue <= 360; hue += 60)
            {
                colors.Add(ConvertHsvToRgb(hue, 1, 1));
            }

            return colors;
        }

        /// <summary>
        /// Hue in degrees (0 to 360), saturation and value from 0 to 1.
        /// </summary>
        public static Color ConvertHsvToRgb(double hue, double saturation, double value)
        {
            double r, g, b;
            // With no saturation the colour is a grey whose three channels all equal value,
            // whatever the hue.
            if (saturation <= 0)
            {
                r = g = b = value;
            }
            else
            {
                // Hue 360 and above wraps to 0, and negative hues clamp to 0. Dividing by 60 gives
                // the sector and the fraction, e.g. 90 gives 1.5, so sector 1 and fraction 0.5.
                hue = hue >= 360 ? 0 : Math.Max(0, hue) / 60;
                var sector = (int)Math.Truncate(hue);
                var fraction = hue - sector;
                var p = value * (1 - saturation);
                var q = value * (1 - saturation * fraction);
                var t = value * (1 - saturation * (1 - fraction));

                // Hue 90 at full saturation gives q = 0.5, so r = 0.5, g = 1, b = 0. The default
                // case covers sector 5.
                switch (sector)
                {
                    case 0: r = value; g = t; b = p; break;
                    case 1: r = q; g = value; b = p; break;
                    case 2: r = p; g = value; b = t; break;
                    case 3: r = p; g = q; b = value; break;
                    case 4: r = t; g = p; b = value; break;
                    default: r = value; g = p; b = q; break;
                }
            }

            // Math.Round rounds halves to even, so 0.5 becomes 127.5 and then 128.
            return Color.FromArgb(255, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }
    }
}
