using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editor window of an expression stat or a badge; its DataContext is a
    /// MultiEntityEditorViewModel.
    /// </summary>
    public partial class MultiEntityEditorWindow : MaterialWindow
    {
        public MultiEntityEditorWindow()
        {
            InitializeComponent();
        }
    }
}
