/*
 * Code-behind for a WPF user control; the constructor only builds the XAML-defined content, with
 * no handlers or state.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для PostflopDiagramPropertiesView.xaml
    /// </summary>
    public partial class PostflopDiagramPropertiesView : UserControl
    {
        public PostflopDiagramPropertiesView()
        {
            InitializeComponent();
        }
    }
}
