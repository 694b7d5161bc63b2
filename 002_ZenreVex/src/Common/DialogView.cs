/*
 * Hosts a second piece of content, a FrameworkElement held in the DialogContent dependency
 * property, next to the control's ordinary Content.
 */
namespace ZenreVex.Common
{
    using System.Windows;
    using System.Windows.Controls;

    public class DialogView : ContentControl
    {
        public static readonly DependencyProperty DialogContentProperty;

        static DialogView()
        {
            // Registered with a null default, so DialogContent is null until set.
            DialogContentProperty = DependencyProperty.Register("DialogContent", typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));
        }

        public DialogView()
        {
        }

        public FrameworkElement DialogContent
        {
            get => (FrameworkElement)this.GetValue(DialogContentProperty);
            set => this.SetValue(DialogContentProperty, value);
        }
    }
}
