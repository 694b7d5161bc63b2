/*
 * Code-behind that only loads the control's XAML-defined content when constructed.
 */
#region

using System.Windows.Controls;
using Common;

#endregion

namespace ZenreVex.Common
{
    public partial class TableSizeSelectionGridView : UserControl
    {
        public TableSizeSelectionGridView()
        {
            InitializeComponent();
        }
    }
}
