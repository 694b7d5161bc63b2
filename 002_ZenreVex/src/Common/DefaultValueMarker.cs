/*
 * A control with no logic of its own that carries two dependency properties, a current value and a
 * default value, for its template or style to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DefaultValueMarker : Control
    {
        public object CurrentValue
        {
            get => GetValue(CurrentValueProperty);
            set => SetValue(CurrentValueProperty, value);
        }

        public object DefaultValue
        {
            get => GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        /// <summary>
        /// Both properties are typed as object and start as null, so they can hold values of any
        /// type.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register("CurrentValue", typeof(object), typeof(DefaultValueMarker), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register("DefaultValue", typeof(object), typeof(DefaultValueMarker), new PropertyMetadata(null));
    }
}
