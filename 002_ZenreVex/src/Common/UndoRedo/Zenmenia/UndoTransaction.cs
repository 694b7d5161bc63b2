using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Groups the operations pushed while it is open into one undo step. Made with a manager it
    /// starts the transaction at once and ends it on Dispose (using block); made without one it is
    /// handed to UndoRedoManager.StartTransaction and EndTransaction by the caller.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private UndoRedoManager manager;

        public string Description { get; }

        public UndoTransaction(string description)
        {
            Description = description;
        }

        /// <summary>
        /// A null manager makes the transaction do nothing, for view models without undo history.
        /// </summary>
        public UndoTransaction(UndoRedoManager manager, string description = "") : this(description)
        {
            this.manager = manager;
            manager?.StartTransaction(this);
        }

        public void Dispose()
        {
            manager?.EndTransaction(this);
            manager = null;
        }
    }
}
