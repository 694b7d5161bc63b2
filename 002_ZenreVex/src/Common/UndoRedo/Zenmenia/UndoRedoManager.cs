using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Undo and redo history of one editing scope. A change pushes the operation that restores
    /// the state before it; undo runs that operation, and whatever it pushes in turn (the setters
    /// push the opposite change) becomes the redo step, and the other way round. A push outside
    /// undo and redo clears the redo history. Pushes made while a transaction is open form one
    /// step; transactions nest and the step is stored when the outermost one ends.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<UndoStep> undoSteps = new Stack<UndoStep>();
        private readonly Stack<UndoStep> redoSteps = new Stack<UndoStep>();
        private readonly List<UndoTransaction> openTransactions = new List<UndoTransaction>();

        // The step the open transactions fill; null when none is open.
        private UndoStep collecting;

        // The opposite step built while Undo or Redo runs a step; null otherwise.
        private UndoStep replaying;

        public bool HasUndoOperations => undoSteps.Count > 0;

        public bool HasRedoOperations => redoSteps.Count > 0;

        /// <summary>
        /// Records how to bring target back to its state before the change being made.
        /// </summary>
        public void Push<T>(UndoRedoOperation<T> operation, T target, string description = "")
        {
            Action apply = () => operation(target);

            if (replaying != null)
            {
                replaying.Operations.Add(apply);
                return;
            }

            redoSteps.Clear();

            if (collecting != null)
            {
                collecting.Operations.Add(apply);
                return;
            }

            var step = new UndoStep(description);
            step.Operations.Add(apply);
            undoSteps.Push(step);
        }

        public void StartTransaction(UndoTransaction transaction)
        {
            openTransactions.Add(transaction);

            // Inside undo or redo every push already goes into the one opposite step.
            if (collecting == null && replaying == null)
            {
                collecting = new UndoStep(transaction.Description);
            }
        }

        /// <summary>
        /// Ends the transaction; when it was the last one open, the operations pushed since the
        /// first one started are stored as one step. A transaction that is not open is ignored.
        /// </summary>
        public void EndTransaction(UndoTransaction transaction)
        {
            if (!openTransactions.Remove(transaction) || openTransactions.Count > 0)
            {
                return;
            }

            CommitCollected();
        }

        public void Undo()
        {
            CloseOpenTransactions();
            if (replaying != null || undoSteps.Count == 0)
            {
                return;
            }

            var step = undoSteps.Pop();
            LogSessions.UserActions.LogMessage("Undo " + step.Description);
            Replay(step, redoSteps);
        }

        public void Redo()
        {
            CloseOpenTransactions();
            if (replaying != null || redoSteps.Count == 0)
            {
                return;
            }

            var step = redoSteps.Pop();
            LogSessions.UserActions.LogMessage("Redo " + step.Description);
            Replay(step, undoSteps);
        }

        /// <summary>
        /// Runs the step's operations last pushed first, and stores what they push as one step on
        /// the opposite stack.
        /// </summary>
        private void Replay(UndoStep step, Stack<UndoStep> opposite)
        {
            replaying = new UndoStep(step.Description);
            try
            {
                for (int i = step.Operations.Count - 1; i >= 0; i--)
                {
                    step.Operations[i]();
                }
            }
            finally
            {
                if (replaying.Operations.Count > 0)
                {
                    opposite.Push(replaying);
                }

                replaying = null;
            }
        }

        /// <summary>
        /// Undo and redo act on whole steps, so a transaction still open (a drag that never
        /// completed) is closed first.
        /// </summary>
        private void CloseOpenTransactions()
        {
            if (replaying != null || openTransactions.Count == 0)
            {
                return;
            }

            openTransactions.Clear();
            CommitCollected();
        }

        private void CommitCollected()
        {
            var step = collecting;
            collecting = null;
            if (step != null && step.Operations.Count > 0)
            {
                undoSteps.Push(step);
            }
        }

        private class UndoStep
        {
            public readonly string Description;
            public readonly List<Action> Operations = new List<Action>();

            public UndoStep(string description)
            {
                Description = description;
            }
        }
    }
}
