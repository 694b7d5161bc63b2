/*
 * Lets XAML set a size as a fraction of the screen height: ProvideValue multiplies Ratio by the
 * height from ScreenSizeProvider, so 0.5 of 1080 gives 540.
 */
#region Imports

using System;
using System.Runtime.CompilerServices;
using System.Windows.Markup;

#endregion

namespace ZenreVex.Common
{
    /// <summary>
    /// Markup-interface to set some size from percentage of screen size
    /// </summary>
    public class ScreenHeightProvider : MarkupExtension
    {
        /// <summary>
        /// Ratio defaults to 0, which yields a size of 0.
        /// </summary>
        public double Ratio { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return global::Common.ScreenSizeProvider.GetScreenSize().Height*Ratio;
        }
    }
}
