using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Opens an entity in MultiEntityEditorWindow over the view model made for it (an expression
    /// stat's, a badge's), as FilterEditorSevice does for filters: ShowEditor is modeless,
    /// ShowEditorDialog modal.
    /// </summary>
    public class MultiEntityEditorService<T> : IMultiEntityEditorService<T> where T : MultiEntity
    {
        private readonly Func<T, MultiEntityViewModel<T>> createViewModel;

        public MultiEntityEditorService(Func<T, MultiEntityViewModel<T>> createViewModel)
        {
            this.createViewModel = createViewModel;
        }

        /// <summary>
        /// The view model the editor window is bound to.
        /// </summary>
        public MultiEntityEditorViewModel<T> CreateViewModel(T entity)
        {
            return new MultiEntityEditorViewModel<T>(createViewModel(entity));
        }

        public void ShowEditor(T entity)
        {
            var wnd = new MultiEntityEditorWindow { DataContext = CreateViewModel(entity) };

            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            wnd.Loaded += (s, e) => wnd.Activate();
            wnd.Show();
        }

        public T ShowEditorDialog(T entity)
        {
            var viewModel = CreateViewModel(entity);
            viewModel.IsInDialogMode = true;
            var wnd = new MultiEntityEditorWindow { DataContext = viewModel, Topmost = true };

            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            viewModel.DialogSuccess += wnd.Close;
            wnd.ShowDialog();
            return viewModel.DialogResult;
        }
    }
}
