using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public static class OpenWindowHelper
    {
        /// <summary>
        /// Brings the open window of this type to the front, or shows the one create makes when none
        /// is open; returns the window.
        /// </summary>
        public static T OpenWindowOrActivate<T>(Func<T> create) where T : Window
        {
            if (AppWindowsHelper.FindWindow(x => x is T) is T window)
            {
                window.Activate();
                return window;
            }

            window = create();
            window.Show();
            return window;
        }
    }
}
