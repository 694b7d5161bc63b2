using System.Windows;

namespace LockConfig {
    /// <summary>
    /// The lock dialog: pack ids, title and options bound to a LockDialogViewModel; Lock writes the
    /// pack.
    /// </summary>
    public partial class MainWindow : Window {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new LockDialogViewModel();
        }
    }
}
