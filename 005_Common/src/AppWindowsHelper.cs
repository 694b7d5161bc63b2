using System;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Finds and closes the application's open windows by a condition.
    /// </summary>
    public static class AppWindowsHelper
    {
        public static Window FindWindow(Func<Window, bool> predicate)
        {
            return Application.Current?.Windows.OfType<Window>().FirstOrDefault(predicate);
        }

        /// <summary>
        /// The list is copied first, since closing a window changes Application.Windows.
        /// </summary>
        public static void CloseWindows(Func<Window, bool> predicate)
        {
            if (Application.Current == null)
                return;

            foreach (Window window in Application.Current.Windows.OfType<Window>().Where(predicate).ToList())
                window.Close();
        }
    }
}
