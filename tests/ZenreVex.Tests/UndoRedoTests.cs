/*
 * Tests the undo history against a small view model whose setter hands the manager a closure that
 * restores the old value. The tests then call Undo and Redo on the manager, open and close
 * transactions, and edit a list view model, checking the values after each step.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The editors' undo history: setters push the operation that restores the old value (as
    /// RangeViewModel and FolderTreeItem do), undo runs it and redo runs what it pushed back.
    /// </summary>
    public class UndoRedoTests
    {
        /// <summary>
        /// Edited the way the program's view models edit: the setter pushes the restore first.
        /// </summary>
        private class Edited : ViewModelBase<string>
        {
            private readonly UndoRedoManager undoRedoManager;
            private int value;

            public Edited(UndoRedoManager undoRedoManager, string model = null) : base(model, false)
            {
                this.undoRedoManager = undoRedoManager;
            }

            public int Value
            {
                get => value;
                set
                {
                    // Copying the old value into a local means the closure restores that value at
                    // undo time; reading the field inside the closure would pick up whatever value
                    // is current then.
                    int buf = this.value;
                    undoRedoManager.Push<Edited>(x => x.Value = buf, this, "Value");
                    this.value = value;
                }
            }
        }

        [Fact]
        public void UndoReversesTheLastChange_RedoReappliesIt_ANewChangeClearsRedo()
        {
            var manager = new UndoRedoManager();
            var edited = new Edited(manager);
            Assert.False(manager.HasUndoOperations);

            edited.Value = 1;
            edited.Value = 2;
            edited.Value = 3;

            // The three sets pushed restores of 0, 1 and 2, so the first undo gives 2 and the
            // second gives 1.
            manager.Undo();
            Assert.Equal(2, edited.Value);
            manager.Undo();
            Assert.Equal(1, edited.Value);
            Assert.True(manager.HasRedoOperations);

            manager.Redo();
            Assert.Equal(2, edited.Value);
            manager.Redo();
            Assert.Equal(3, edited.Value);
            Assert.False(manager.HasRedoOperations);

            manager.Undo();
            // This runs after an undo from 3 to 2, so its closure restores 2, and the new change
            // empties the redo history.
            edited.Value = 7;
            Assert.False(manager.HasRedoOperations);
            // The redo history is empty, so this leaves 7 in place.
            manager.Redo();
            Assert.Equal(7, edited.Value);

            // Three undos go 7 to 2, 2 to 1 and 1 to 0; the fourth finds no history and changes
            // nothing.
            manager.Undo();
            manager.Undo();
            manager.Undo();
            Assert.Equal(0, edited.Value);
            Assert.False(manager.HasUndoOperations);
            manager.Undo();
            Assert.Equal(0, edited.Value);
        }

        [Fact]
        public void ATransactionIsUndoneAndRedoneAsOneStep()
        {
            var manager = new UndoRedoManager();
            var first = new Edited(manager);
            var second = new Edited(manager);
            first.Value = 1;

            // The inner transaction adds no step of its own: one undo below takes both objects
            // back to (1, 0).
            using (new UndoTransaction(manager, "Both"))
            {
                first.Value = 2;
                using (new UndoTransaction(manager, "Inner"))
                {
                    second.Value = 5;
                }
                second.Value = 6;
            }

            // An empty transaction leaves no step, so the next undo reaches the outer transaction.
            using (new UndoTransaction(manager, "Nothing"))
            {
            }

            manager.Undo();
            Assert.Equal((1, 0), (first.Value, second.Value));
            manager.Redo();
            Assert.Equal((2, 6), (first.Value, second.Value));
            // The first undo takes back the transaction and the second takes back the first set to
            // 1.
            manager.Undo();
            manager.Undo();
            Assert.Equal((0, 0), (first.Value, second.Value));
            Assert.False(manager.HasUndoOperations);

            // A drag: started and ended by hand, the moves in between are one step.
            var drag = new UndoTransaction("");
            manager.StartTransaction(drag);
            first.Value = 10;
            first.Value = 20;
            manager.EndTransaction(drag);
            // Both moves were recorded inside the transaction, so one undo takes the value from 20
            // back to 0.
            manager.Undo();
            Assert.Equal(0, first.Value);
        }

        [Fact]
        public void ListViewModel_UndoesAndRedoesChangesOfItems()
        {
            var manager = new UndoRedoManager();
            // The factory wraps each model string in an Edited that uses the same manager, so item
            // changes join one history.
            var list = new ListViewModel<string, Edited>(new List<string> { "a", "b" }, manager, x => new Edited(manager, x));
            var added = new Edited(manager, "c");

            list.Items.Add(added);
            list.Items.RemoveAt(0);
            Assert.Equal(new[] { "b", "c" }, list.GetModel());

            // Undo runs newest first: it puts "a" back at the front, then takes "c" out.
            manager.Undo();
            Assert.Equal(new[] { "a", "b", "c" }, list.GetModel());
            manager.Undo();
            Assert.Equal(new[] { "a", "b" }, list.GetModel());
            manager.Redo();
            manager.Redo();
            Assert.Equal(new[] { "b", "c" }, list.GetModel());
        }
    }
}
