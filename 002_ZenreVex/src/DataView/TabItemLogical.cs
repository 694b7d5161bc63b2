/*
 * Creates a WPF TabItem titled with Header as the root view and places a child as its content.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class TabItemLogical : FrameworkElementLogical
    {
        public string Header;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // Header is copied when the view is built, so later changes to the field do not reach
            // an existing tab.
            return new TabItem
            {
                Header = Header
            };
        }

        /// <summary>
        /// Content holds a single element, so each call replaces the previous child.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((TabItem)rootView).Content = child;
        }
    }
}
