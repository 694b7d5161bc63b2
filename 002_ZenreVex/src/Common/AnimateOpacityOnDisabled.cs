/*
 * Fades a UIElement's opacity whenever its IsEnabled state flips, driven by an attached bool
 * property. Setting Enable to true subscribes OnIsEnabledChanged to the element's IsEnabledChanged
 * event. That handler animates opacity through the AnimateOpacity extension from the Common
 * namespace, with a duration argument of 300 and an exponential ease-in-out.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.Common
{
    public class AnimateOpacityOnDisabled
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool),
                typeof(AnimateOpacityOnDisabled), new PropertyMetadata(false, OnPropertyChanged));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true subscribes. A change to false leaves any existing subscription
            // untouched.
            if ((bool)e.NewValue)
            {
                (d as UIElement).IsEnabledChanged += OnIsEnabledChanged;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // e.NewValue is the element's new IsEnabled value. Enabled fades to full opacity 1 and
            // disabled fades to 0.3, so a disabled element stays visible but dimmed. Both
            // directions use the same duration and easing.
            switch ((bool)e.NewValue)
            {
                case true:
                    sender.Cast<UIElement>().AnimateOpacity(1d, 300, new ExponentialEase() { EasingMode = EasingMode.EaseInOut });
                    break;
                case false:
                    sender.Cast<UIElement>().AnimateOpacity(0.3, 300, new ExponentialEase() { EasingMode = EasingMode.EaseInOut });
                    break;
            }
        }
    }
}
