/*
 * Converts the mouse position, read relative to the application's main window, into screen
 * coordinates.
 */
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class MouseHelper
	{
        public static Point GetMousePositionOnScreen()
        {
            var mousePositionInWindow = Mouse.GetPosition(Application.Current.MainWindow);
            return Application.Current.MainWindow.PointToScreen(mousePositionInWindow);
        }
    }
}
