using System;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One per popup window that can hold notes: tells the notes views in it to save when the
    /// window closes.
    /// </summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached("Instance",
            typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null));

        /// <summary>
        /// Raised once, when the window closes.
        /// </summary>
        public event Action Saving;

        public SaveNotesInWindowHelper(Window window)
        {
            window.Closing += (s, e) => Saving?.Invoke();
        }

        public static SaveNotesInWindowHelper GetInstance(DependencyObject obj)
        {
            return (SaveNotesInWindowHelper)obj.GetValue(InstanceProperty);
        }

        public static void SetInstance(DependencyObject obj, SaveNotesInWindowHelper value)
        {
            obj.SetValue(InstanceProperty, value);
        }
    }
}
