namespace ZenreVex.DataView
{
    /// <summary>
    /// The cash and tournament sessions of a player or alias (SessionsWindowViewModel).
    /// </summary>
    public partial class SessionsWindow : MaterialDalronexDesign.MaterialWindow
    {
        public SessionsWindow()
        {
            InitializeComponent();
        }
    }
}
