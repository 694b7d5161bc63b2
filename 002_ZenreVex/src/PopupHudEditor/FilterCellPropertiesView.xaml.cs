using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для FilterCellPropertiesView.xaml
    /// </summary>
    public partial class FilterCellPropertiesView : UserControl
    {
        public FilterCellPropertiesView()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }
    }
}
