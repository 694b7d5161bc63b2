using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor window: one filter with its tabs, undo and redo of the selected tab, and in
    /// dialog mode an OK that hands the edited filter back to the caller.
    /// </summary>
    public class FilterEditorViewModel : ObservableObject
    {
        private FilterViewModel filter;
        private bool isInDialogMode;

        public event Action DialogSuccess = delegate { };

        public FilterEditorViewModel(Filter filter)
        {
            Filter = new FilterViewModel(filter ?? new Filter(), this);
            UndoCommand = new RelayCommand(() => Filter.UndoExecute());
            RedoCommand = new RelayCommand(() => Filter.RedoExecute());
            OkCommand = new RelayCommand(OkExecute, () => !Filter.IsEditingBlocked);
        }

        public FilterViewModel Filter
        {
            get { return filter; }
            private set
            {
                filter = value;
                RaisePropertyChanged();
                global::Common.Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Publish(value);
            }
        }

        /// <summary>
        /// Set before the window is shown when the caller waits for the edited filter.
        /// </summary>
        public bool IsInDialogMode
        {
            get { return isInDialogMode; }
            set
            {
                isInDialogMode = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The edited filter after OK in dialog mode; null while the dialog has not been confirmed.
        /// </summary>
        public Filter DialogResult { get; private set; }

        public ICommand UndoCommand { get; }

        public ICommand RedoCommand { get; }

        public ICommand OkCommand { get; }

        /// <summary>
        /// In dialog mode the edits are written into the filter and returned, not saved: the caller
        /// decides what to do with it. Otherwise the filter is saved.
        /// </summary>
        private void OkExecute()
        {
            if (IsInDialogMode)
            {
                DialogResult = Filter.GetModel();
                DialogSuccess();
            }
            else
            {
                Filter.SaveExecute();
            }
        }
    }
}
