using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Search box over a list of entities; typing filters the list, Enter or a double click takes
    /// the selected entity.
    /// </summary>
    public partial class SearchInListDialogView : UserControl
    {
        public SearchInListDialogView()
        {
            InitializeComponent();
            Loaded += (s, e) => SearchBox.Focus();
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The view model is generic over the entity type, so its command is read by name.
            var command = DataContext?.GetType().GetProperty("OkCommand")?.GetValue(DataContext) as ICommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
