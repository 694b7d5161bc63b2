/*
 * Code-behind for a WPF user control whose constructor just loads its XAML content; it holds no
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для TablePropertiesView.xaml
    /// </summary>
    public partial class TablePropertiesView : UserControl
    {
        public TablePropertiesView()
        {
            InitializeComponent();
        }
    }
}
