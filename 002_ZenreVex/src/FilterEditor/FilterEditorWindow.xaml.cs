using MaterialDalronexDesign;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Window of the filter editor; its DataContext is a FilterEditorViewModel.
    /// </summary>
    public partial class FilterEditorWindow : MaterialWindow
    {
        public FilterEditorWindow()
        {
            InitializeComponent();
        }
    }
}
