/*
 * Control exposing a bindable Title string and a RangeViewModel Range, with no behavior of its
 * own. It derives from Control rather than ContentControl, so it has no Content and its visuals
 * must come from a control template bound to these properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TitledRangeView : Control
    {
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title",
                typeof(string), typeof(TitledRangeView),
                new PropertyMetadata(null));

        public RangeViewModel Range
        {
            get => (RangeViewModel)GetValue(RangeProperty);
            set => SetValue(RangeProperty, value);
        }
        /// <summary>
        /// Range defaults to null; the control does not react when it changes.
        /// </summary>
        public static readonly DependencyProperty RangeProperty =
            DependencyProperty.Register("Range",
                typeof(RangeViewModel), typeof(TitledRangeView),
                new PropertyMetadata(null));
    }
}
