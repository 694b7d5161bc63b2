using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of an element that handles key presses for everything inside it (a popup
    /// editor page, a stats table). Text editors inside such a scope hand the keyboard focus
    /// back to the scope's element when editing ends.
    /// </summary>
    public interface IKeyboardScope
    {
        /// <summary>
        /// Handles the key; true when it was used and should go no further.
        /// </summary>
        bool OnKeyPressed(KeyEventArgs e);
    }
}
