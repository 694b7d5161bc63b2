/*
 * Logical element whose root view is a new WPF Window created on each GetRootView call.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public bool IsTranparent;
        public double Right;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new Window();
        }
    }
}
