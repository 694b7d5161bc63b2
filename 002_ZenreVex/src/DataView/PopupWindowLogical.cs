using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Logical of a popup window with one content logical, moved with the left button and closed
    /// with a right click; moving the window pins it unless PinOnMoved is turned off.
    /// </summary>
    public class PopupWindowLogical : FrameworkElementLogical
    {
        public bool PinOnMoved = true;

        public PopupWindowLogical(FrameworkElementLogical content)
        {
            AddLogicalChild(content);
        }

        public override FrameworkElement GetRootView()
        {
            return new PopupWindow()
                .ReduceHeightToFitWorkingArea()
                .ToMoveWindowByLeftMouse()
                .ToPinOnMoved(PinOnMoved)
                .ToCloseOnRightClick();
        }
    }
}
