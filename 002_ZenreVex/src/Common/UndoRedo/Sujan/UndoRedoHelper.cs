using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common.UndoRedo.Sujan
{
    /// <summary>
    /// Undoable replacement of a view model's whole model.
    /// </summary>
    public static class UndoRedoHelper
    {
        /// <summary>
        /// Loads model into the view model after pushing an undo step that loads a copy of the
        /// model it shows now; the copy keeps later edits from reaching the saved state.
        /// </summary>
        public static void SetModel<T>(ViewModelBase<T> viewModel, T model, UndoRedoManager undoRedoManager, ObjectCopierProto copier)
        {
            if (undoRedoManager != null)
            {
                T previous = copier.Clone(viewModel.GetModel());
                undoRedoManager.Push<ViewModelBase<T>>(x => SetModel(x, previous, undoRedoManager, copier), viewModel, "SetModel");
            }

            viewModel.SetModel(model);
        }
    }
}
