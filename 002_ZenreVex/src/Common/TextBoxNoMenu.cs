using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A text box that opens no context menu (the editor's cells have their own).
    /// </summary>
    public class TextBoxNoMenu : TextBox
    {
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
    }
}
