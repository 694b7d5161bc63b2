using System.Windows;

namespace Common
{
    /// <summary>
    /// IMessageDialogService through standard message boxes, owned by the active window of the
    /// application when there is one.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public void ShowOkDialog(string message)
        {
            Window owner = GetOwner();
            if (owner != null)
                MessageBox.Show(owner, message, owner.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public MessageBoxResult ShowYesNoCancelDialog(string message, bool isError)
        {
            MessageBoxImage image = isError ? MessageBoxImage.Error : MessageBoxImage.Question;
            Window owner = GetOwner();
            return owner != null
                ? MessageBox.Show(owner, message, owner.Title, MessageBoxButton.YesNoCancel, image)
                : MessageBox.Show(message, string.Empty, MessageBoxButton.YesNoCancel, image);
        }

        private static Window GetOwner()
        {
            // Windows belong to the UI thread; from another thread the box is shown unowned.
            if (Application.Current == null || !Application.Current.Dispatcher.CheckAccess())
                return null;

            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                    return window;
            }
            return Application.Current.MainWindow;
        }
    }
}
