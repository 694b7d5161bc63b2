/*
 * Writes an expander's open state into an IExpanderStateConfig and saves it right after each
 * Expanded or Collapsed event, through two handlers that set IsExpanded and then call Save.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig _state;

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            _state.IsExpanded = false;
            _state.Save();
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            _state.IsExpanded = true;
            _state.Save();
        }
    }
}
