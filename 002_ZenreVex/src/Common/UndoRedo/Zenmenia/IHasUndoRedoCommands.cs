using System.Windows.Input;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// A window's view model that offers undo and redo commands to its key bindings.
    /// </summary>
    public interface IHasUndoRedoCommands
    {
        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }
    }
}
