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
  }
}
