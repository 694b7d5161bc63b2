/*
 * Ties a UIElement's Visibility to its IsEnabled state through an attached bool property. An
 * enabled element is shown, and a disabled one is collapsed, which frees its layout space. Setting
 * Enable to true applies this rule at once and reapplies it on every IsEnabledChanged.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class CollapseOnDisabled
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool),
                typeof(CollapseOnDisabled), new PropertyMetadata(false, OnPropertyChanged));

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
            UIElement el = d as UIElement;

            // Setting Enable back to false leaves both the subscription and the current Visibility
            // as they are.
            if ((bool)e.NewValue)
            {
                // Applied immediately because IsEnabledChanged fires only on later changes.
                // Without this, an element already disabled when Enable is set would stay visible.
                if (el.IsEnabled)
                    el.Visibility = Visibility.Visible;
                else
                    el.Visibility = Visibility.Collapsed;

                // The handler reads el.IsEnabled rather than the event args, giving the same
                // result as the initial check.
                el.IsEnabledChanged += (s, args) =>
                {
                    if (el.IsEnabled)
                        el.Visibility = Visibility.Visible;
                    else
                        el.Visibility = Visibility.Collapsed;
                };
            }
        }
    }
}
