using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Side panel with a header whose content can be folded away (IsCollapsed); a folded panel
    /// keeps its header only. The popup and filter editors put their tree and property panels in
    /// it and resize it by a thumb.
    /// </summary>
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
            typeof(bool), typeof(CollapsableHeaderedPanel), new PropertyMetadata(false, OnIsCollapsedChanged));

        /// <summary>
        /// Width to come back to when unfolded; NaN while the panel sizes itself.
        /// </summary>
        private double expandedWidth = double.NaN;

        public bool IsCollapsed
        {
            get => (bool)GetValue(IsCollapsedProperty);
            set => SetValue(IsCollapsedProperty, value);
        }

        private static void OnIsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (CollapsableHeaderedPanel)d;
            if ((bool)e.NewValue)
            {
                panel.expandedWidth = panel.Width;
                panel.Width = double.NaN;
                if (panel.Content is UIElement content)
                    content.Visibility = Visibility.Collapsed;
            }
            else
            {
                panel.Width = panel.expandedWidth;
                if (panel.Content is UIElement content)
                    content.Visibility = Visibility.Visible;
            }
        }
    }
}
