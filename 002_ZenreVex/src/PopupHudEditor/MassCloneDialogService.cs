/*
 * Shows the mass-clone dialog for a list of filter ids. A view model is built over the ids and a
 * new result object, its Content backs a MassCloneDialogView, and that view is hosted in an
 * OK/Cancel window. The method returns whatever the dialog service's ShowDialog gives back.
 */
using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogService : IMassCloneDialogService
    {
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            MassCloneDialogResult result = new MassCloneDialogResult();
            MassCloneDialogWindowViewModel viewModel = new MassCloneDialogWindowViewModel(filters, result);
            MassCloneDialogView view = new MassCloneDialogView();
            view.DataContext = viewModel.Content;
            var popupEditorWindow = new OkCancelDialogView()
            {
                DataContext = viewModel,
                Content = view,
                MaxHeight = 780
            };
            var dlgService = new DialogService();

            return dlgService.ShowDialog<MassCloneDialogResult>(viewModel, popupEditorWindow);
        }
    }
}
