/*
 * Every conversion multiplies or divides by one shared factor, system DPI over 96, read from
 * user32 on first use and cached after that; rectangles are converted field by field.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Converts between device pixels and WPF's DPI-independent units (1/96 inch) with the system DPI.
    /// </summary>
    public static class DpiExtensions
    {
        [DllImport("user32.dll")]
        private static extern uint GetDpiForSystem();

        /// <summary>
        /// At 144 DPI the factor is 1.5, so 100 device pixels become about 66.67 units.
        /// </summary>
        private static readonly Lazy<double> Scale = new Lazy<double>(() =>
        {
            try
            {
                return GetDpiForSystem() / 96.0;
            }
            catch (Exception)
            {
                // If the native call throws, the factor falls back to 1 and values pass through
                // unchanged.
                return 1;
            }
        });

        public static double FromDpiPixelsToPixels(this double value)
        {
            return value * Scale.Value;
        }

        public static int FromDpiPixelsToPixels(this int value)
        {
            // Rounds to nearest even: 3 at factor 1.5 gives 4.5, which becomes 4.
            return (int)Math.Round(value * Scale.Value);
        }

        public static double FromPixelsToDpiPixels(this double value)
        {
            return value / Scale.Value;
        }

        public static double FromPixelsToDpiPixels(this int value)
        {
            return value / Scale.Value;
        }

        public static Rect InDpiPixels(this Rect rect)
        {
            return new Rect(rect.X.FromPixelsToDpiPixels(), rect.Y.FromPixelsToDpiPixels(),
                rect.Width.FromPixelsToDpiPixels(), rect.Height.FromPixelsToDpiPixels());
        }
    }
}
