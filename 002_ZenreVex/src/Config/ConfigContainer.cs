/*
 * A content control with a bindable ResetToDefaultCommand dependency property. The property
 * defaults to null, so the control has no reset command until XAML or code assigns one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Config
{
    public class ConfigContainer : ContentControl
    {
        public static readonly DependencyProperty ResetToDefaultCommandProperty =
            DependencyProperty.Register("ResetToDefaultCommand", typeof(ICommand),
            typeof(ConfigContainer), new PropertyMetadata(null));

        public ICommand ResetToDefaultCommand
        {
            get { return (ICommand)GetValue(ResetToDefaultCommandProperty); }
            set { SetValue(ResetToDefaultCommandProperty, value); }
        }
    }
}
