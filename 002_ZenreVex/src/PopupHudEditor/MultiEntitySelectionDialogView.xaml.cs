using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenreVex.Common;


namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for MultiEntitySelectionDialogView.xaml
    /// </summary>
    public partial class MultiEntitySelectionDialogView : UserControl
    {
        /// <summary>
        /// C-tor
        /// </summary>
        public MultiEntitySelectionDialogView()
        {
            this.InitializeComponent();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // Matches the menu header width to the inline name so the popup lines up under the
            // button.
            this.tbProfileNameInMenu.Width = this.tbProfileName.ActualWidth;

            // open toggle [popup]
            this.Popup.IsOpen = true;

            // open toggle [menu]
            this.ToggleButtonInMenu.IsChecked = true;
        }

        private void ToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
        }

        private void ToggleButtonInMenu_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // restore fist popup toggle button state
            this.ToggleButton.IsChecked = false;
            // Closing the inner menu also resets the outer toggle and hides the popup, so the next
            // click can open it again.
            this.Popup.IsOpen = false;
        }

        /// <summary>
        /// Restore first toggle button state
        /// </summary>
        private void Popup_OnOpened(object sender, EventArgs e)
        {
            // Unchecks the outer toggle once the popup shows, so reopening is driven by the inner
            // menu toggle.
            this.ToggleButton.IsChecked = false;
        }

        private void Popup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // close the popup
            this.Popup.IsOpen = false;
        }
    }
}
