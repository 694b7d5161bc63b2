using System;

namespace Common
{
    /// <summary>
    /// A view model shown as a dialog: it raises DialogSuccess or DialogCanceled to close it, and
    /// DialogResult is read after success.
    /// </summary>
    public interface IDialogViewModel<T>
    {
        event Action DialogSuccess;

        event Action DialogCanceled;

        T DialogResult { get; }
    }
}
