/*
 * Keeps a templated control's IsExpanded flag in step with two template parts: a toggle button
 * sets it true when checked and false when unchecked, and a popup clears it when it closes. The
 * other dependency properties hold content for the contracted and expanded states, a vertical
 * offset and a highlight flag, which this class only stores. OnApplyTemplate expects a template
 * containing PART_Popup and PART_ToggleButton, since it subscribes to both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.Common
{
    public class PopupableDialog : Control
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));

        public static readonly DependencyProperty ContractContentProperty = DependencyProperty.Register(
            "ContractContent", typeof (object), typeof (PopupableDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty ExpandedContentProperty = DependencyProperty.Register(
            "ExpandedContent", typeof (object), typeof (PopupableDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
           "VerticalOffset", typeof(double), typeof(PopupableDialog), new PropertyMetadata(4.0)); // 4 - magic number

        public static readonly DependencyProperty IsHighLightedProperty = DependencyProperty.Register(
           "IsHighLighted", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));

        /// <summary>
        /// Looked up again on every access rather than cached; the result is null when the template
        /// has no element of that name and type.
        /// </summary>
        private Popup Popup => GetTemplateChild("PART_Popup") as Popup;

        private ToggleButton ToggleButton => GetTemplateChild("PART_ToggleButton") as ToggleButton;

        public bool IsExpanded
        {
            get { return (bool) GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public object ContractContent
        {
            get { return GetValue(ContractContentProperty); }
            set { SetValue(ContractContentProperty, value); }
        }

        public object ExpandedContent
        {
            get { return GetValue(ExpandedContentProperty); }
            set { SetValue(ExpandedContentProperty, value); }
        }

        public double VerticalOffset
        {
            get { return (double) GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        public bool IsHighLighted
        {
            get { return (bool) GetValue(IsHighLightedProperty); }
            set { SetValue(IsHighLightedProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Handlers are attached each time a template is applied, to the parts of that
            // template.
            Popup.Closed += PopupClosed;

            ToggleButton.Checked += ToggleButtonChecked;
            ToggleButton.Unchecked += ToggleButtonUnchecked;
        }

        /// <summary>
        /// Clears IsExpanded however the popup comes to close, so the flag does not stay true after
        /// the popup is gone.
        /// </summary>
        private void PopupClosed(object sender, System.EventArgs e)
        {
            IsExpanded = false;
        }

        /// <summary>
        /// The toggle state maps straight onto IsExpanded: checked gives true and unchecked gives
        /// false.
        /// </summary>
        private void ToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            IsExpanded = true;
        }

        private void ToggleButtonUnchecked(object sender, RoutedEventArgs e)
        {
            IsExpanded = false;
        }
    }
}
