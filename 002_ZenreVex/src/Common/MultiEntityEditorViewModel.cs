using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The editor window of one entity (an expression stat, a badge): its view model and an OK that
    /// saves it, or in dialog mode hands the edited entity back to the caller.
    /// </summary>
    public class MultiEntityEditorViewModel<T> : ObservableObject where T : MultiEntity
    {
        public event Action DialogSuccess = delegate { };

        public MultiEntityEditorViewModel(MultiEntityViewModel<T> entity)
        {
            Entity = entity;
            OkCommand = new RelayCommand(OkExecute, () => !Entity.IsEditingBlocked);
        }

        public MultiEntityViewModel<T> Entity { get; }

        /// <summary>
        /// Set before the window is shown when the caller waits for the edited entity.
        /// </summary>
        public bool IsInDialogMode { get; set; }

        /// <summary>
        /// The edited entity after OK in dialog mode; null while the dialog has not been confirmed.
        /// </summary>
        public T DialogResult { get; private set; }

        public ICommand OkCommand { get; }

        /// <summary>
        /// In dialog mode the edits are written into the entity and returned unsaved; otherwise the
        /// entity is saved.
        /// </summary>
        private void OkExecute()
        {
            var model = Entity.GetModel();
            if (IsInDialogMode)
            {
                DialogResult = model;
                DialogSuccess();
            }
            else
            {
                model.SaveEntity();
            }
        }
    }
}
