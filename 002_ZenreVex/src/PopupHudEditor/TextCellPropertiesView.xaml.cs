/*
 * Code-behind for a WPF user control; construction only runs InitializeComponent for its XAML.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для TextCellPropertiesView.xaml
    /// </summary>
    public partial class TextCellPropertiesView : UserControl
    {
        public TextCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
