using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// This is the menu that opens after the first popup is opened
    /// </summary>
    public class InnerMenu : MenuBase
    {
        /// <summary>
        /// C-tor
        /// </summary>
        public InnerMenu()
        {
            // Tells WPF to look up a default style keyed on InnerMenu instead of MenuBase; without
            // a matching theme style the menu renders with no template.
            this.DefaultStyleKey = typeof(InnerMenu);
        }
    }
}
