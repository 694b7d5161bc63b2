using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для DisplayOptionsView.xaml
    /// </summary>
    public partial class DisplayOptionsView : UserControl
    {
        public DisplayOptionsView()
        {
            InitializeComponent();
        }
     }
}
