using System.Windows;

namespace Common
{
    /// <summary>
    /// Shows short messages and questions to the user; view models reach it through
    /// Workflow.Get&lt;IMessageDialogService&gt;() so they do not open windows themselves.
    /// </summary>
    public interface IMessageDialogService
    {
        /// <summary>
        /// Shows the message with an OK button and waits until it is closed.
        /// </summary>
        void ShowOkDialog(string message);

        /// <summary>
        /// Asks a yes/no/cancel question and returns the button pressed; isError shows it as an
        /// error message rather than a plain question.
        /// </summary>
        MessageBoxResult ShowYesNoCancelDialog(string message, bool isError);
    }
}
