using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ZenreVex.Common
{
    /// <summary>
    /// The system folder and file dialogs. Callers may be on a worker thread: the dialog is shown
    /// on the program's UI thread and the call waits for it.
    /// </summary>
    public class FileDialogs : IFileDialogs
    {
        public string ChooseDirectory()
        {
            return OnUiThread(() =>
            {
                var dialog = new OpenFolderDialog { Multiselect = false };
                return dialog.ShowDialog() == true ? dialog.FolderName : null;
            });
        }

        public List<string> ChooseFiles(bool multiselect, string filterString)
        {
            return OnUiThread(() =>
            {
                var dialog = new OpenFileDialog { Multiselect = multiselect };
                if (filterString != null)
                    dialog.Filter = filterString;
                return dialog.ShowDialog() == true ? dialog.FileNames.ToList() : null;
            });
        }

        private static T OnUiThread<T>(Func<T> show)
        {
            var dispatcher = DispatcherHelper.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                return show();
            return dispatcher.Invoke(show);
        }
    }
}
