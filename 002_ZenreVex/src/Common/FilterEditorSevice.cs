/*
 * Opens the filter editor window for a filter, either modeless or as a modal, topmost dialog whose
 * result comes back from the view model. Both ways place the window near the mouse and fit it to
 * the monitor.
 */
using System.Windows;
using Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class FilterEditorSevice : IMultiEntityEditorService<Filter>
    {
        public void ShowEditor(Filter entity)
        {
            var viewModel = new FilterEditorViewModel(entity);
            var wnd = new FilterEditorWindow
                      {
                          DataContext = viewModel
                      };
            
            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            // Activating on Loaded brings the new modeless window to the front once it has been
            // created.
            wnd.Loaded += (s, e) => wnd.Activate();
           
            wnd.Show();
        }

        public Filter ShowEditorDialog(Filter filterToEdit)
        {
            FilterEditorViewModel viewModel;
            FilterEditorWindow wnd;

            viewModel = new FilterEditorViewModel(filterToEdit);

            viewModel.IsInDialogMode = true;
            wnd = new FilterEditorWindow
                  {
                      DataContext = viewModel,
                      Topmost = true
                  };

            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            // Success in the view model closes the window, which ends ShowDialog. Only after that
            // is DialogResult read.
            viewModel.DialogSuccess += wnd.Close;
            wnd.ShowDialog();
            return viewModel.DialogResult;
        }
    }
}
