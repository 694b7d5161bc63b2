/*
 * Code-behind that turns a data grid double-click into the view model's command opening the main
 * popup for the selected row.
 */
using System.Windows.Controls;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Interaction logic for PlayersListView.xaml
    /// </summary>
    public partial class PlayersListView : UserControl
    {
        public PlayersListView()
        {
            InitializeComponent();
        }

        private void OnDataGridMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = (sender as DataGrid).SelectedItem;
            // Double-clicks with nothing selected are ignored.
            if (item == null)
                return;
            DataContext.Cast<PlayersListViewModel>().OpenMainPopupCommand.Execute(item);
        }
    }
}
