using System.Windows;
using ZenreVex.Common;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// Before an import: without any filter loaded no statistics can be built, so the user is
    /// asked whether to import the hands anyway.
    /// </summary>
    public static class ImportProfilesDialogService
    {
        /// <summary>
        /// True when the import may go on.
        /// </summary>
        public static bool ShowDialogifRequired()
        {
            if (Workflow.Get<Repository<Filter>>()?.ListObjects.Count > 0)
                return true;

            return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.MainWindow.ImportWithoutFilters, false) == MessageBoxResult.Yes;
        }
    }
}
