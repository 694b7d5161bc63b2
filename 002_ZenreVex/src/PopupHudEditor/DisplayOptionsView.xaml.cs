using System.Windows.Controls;
using ZenreVex.Helpers;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для DisplayOptionsView.xaml
    /// </summary>
    public partial class DisplayOptionsView : UserControl
    { }
}
