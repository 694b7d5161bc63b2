using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
  /// Логика взаимодействия для FilterActionTabView.xaml
  /// </summary>
  public partial class FilterActionTabView : UserControl
  {
    public FilterActionTabView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A click on an action selects it (and its row) in the tab, which shows it in the action details.
    /// </summary>
    private void OnActionClick(object sender, RoutedEventArgs e)
    {
      ((ISelectionScope)DataContext).OnSelectionInitiated(new SelectionInitiatedArgs { Source = (ISelectable)((FrameworkElement)sender).DataContext });
    }
  }
}
