/*
 * Builds a WPF DockPanel as the root view and appends each child to its Children collection, in
 * the order AddChild is called.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class DockPanelLogical : FrameworkElementLogical
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new DockPanel();
        }

        /// <summary>
        /// rootView must be the DockPanel from GetRootView; for any other type the as-cast yields
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as DockPanel).Children.Add(child);
        }
    }
}
