/*
 * Swaps an element's background on mouse hover with an animated transition. InitialBackground
 * holds the resting brush and SecondaryBackground holds the hover brush. Only a change to
 * SecondaryBackground wires the MouseEnter and MouseLeave handlers. On enter the element animates
 * toward the secondary brush, and on leave it animates back to the initial brush, each through the
 * AnimateBackground extension with a duration argument of 300. Both brushes are read at event
 * time, so later changes to either take effect on the next hover.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    public class BackgroundSwitchHelper
    {
        /// <summary>
        /// Brush animated back to on MouseLeave. It has no change callback, so setting it alone
        /// attaches nothing.
        /// </summary>
        public static readonly DependencyProperty InitialBackgroundProperty =
            DependencyProperty.RegisterAttached("InitialBackground", typeof (Brush),
                typeof (BackgroundSwitchHelper), new PropertyMetadata(null));

        /// <summary>
        /// Brush animated to on MouseEnter. Its change callback is what attaches the mouse
        /// handlers.
        /// </summary>
        public static readonly DependencyProperty SecondaryBackgroundProperty =
            DependencyProperty.RegisterAttached("SecondaryBackground", typeof (Brush),
                typeof (BackgroundSwitchHelper), new PropertyMetadata(null, SecondaryBackgroundProperty_Changed));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Brush GetInitialBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(InitialBackgroundProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetInitialBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(InitialBackgroundProperty, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Brush GetSecondaryBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SecondaryBackgroundProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetSecondaryBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SecondaryBackgroundProperty, value);
        }

        /// <summary>
        /// Runs on every change of SecondaryBackground, whatever the new value, and subscribes both
        /// handlers on each call. The casts require the target to be a FrameworkElement.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SecondaryBackgroundProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FrameworkElement).MouseEnter += BackgroundSwitchHelper_MouseEnter;
            (d as FrameworkElement).MouseLeave += BackgroundSwitchHelper_MouseLeave;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BackgroundSwitchHelper_MouseLeave(object sender, MouseEventArgs e)
        {
            // The initial brush is read when the pointer leaves, not cached at attach time.
            sender.Cast<UIElement>().AnimateBackground(GetInitialBackground(sender as UIElement), 300);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BackgroundSwitchHelper_MouseEnter(object sender, MouseEventArgs e)
        {
            // The secondary brush is read when the pointer enters, so its current value is always
            // the one animated to.
            sender.Cast<UIElement>().AnimateBackground(GetSecondaryBackground(sender as UIElement), 300);
        }
    }
}
