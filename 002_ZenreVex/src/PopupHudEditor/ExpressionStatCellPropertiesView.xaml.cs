using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class ExpressionStatCellPropertiesView : UserControl
    {
    }
}
