using System.Windows;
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

        /// <summary>
        /// Opens the cell's entity in its editor.
        /// </summary>
        private void EditClick(object sender, RoutedEventArgs e)
        {
            ((IHasEditExecute)DataContext).EditExecute();
        }

        /// <summary>
        /// Opens a clone of the cell's entity in its editor; the cell keeps its entity.
        /// </summary>
        private void CloneClick(object sender, RoutedEventArgs e)
        {
            ((IHasCloneExecute)DataContext).CloneExecute();
        }

        /// <summary>
        /// Opens a clone of the cell's entity in its editor and shows the clone in the cell.
        /// </summary>
        private void CloneAndReplaceClick(object sender, RoutedEventArgs e)
        {
            ((IHasCloneAndReplaceExecute)DataContext).CloneAndReplaceExecute();
        }
    }
}
