using System.Windows;
using MaterialDalronexDesign;

namespace ZenreVex.Loading
{
    /// <summary>
    /// Shown while the program starts: the start's status, and whether the connection to the
    /// database or server is lost. Told from any thread.
    /// </summary>
    public partial class LoadingWindow : MaterialWindow, ILoadStatusObserver
    {
        public LoadingWindow()
        {
            InitializeComponent();
        }

        public void OnStatusChanged(string status)
        {
            Dispatcher.Invoke(() => StatusText.Text = status);
        }

        public void OnConnectionLost()
        {
            Dispatcher.Invoke(() => ConnectionLostText.Visibility = Visibility.Visible);
        }

        public void OnReconnected()
        {
            Dispatcher.Invoke(() => ConnectionLostText.Visibility = Visibility.Collapsed);
        }
    }
}
