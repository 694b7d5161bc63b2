/*
 * Exposes a Range model's two ends to bound views as Left and Right, with optional undo recording,
 * commands that push either end to infinity, and an IsDefault flag. The constructor copies the
 * model's ends into private fields without raising events. It then subscribes to its own
 * PropertyChanged, so every later property change runs rangeChanged, which refreshes IsDefault and
 * forwards the model to the optional observer. GetModel writes the current ends back into a Range
 * that the caller supplies.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class RangeViewModel : ViewModelBase<Range>
    {
        private readonly IRangeChangedObserver rangeChangedObserver;
        private readonly UndoRedoManager undoRedoManager;

        /// <summary>
        /// setIsDefault compares against this. Replacing it through DefaultValue does not recompute
        /// IsDefault until the next property change.
        /// </summary>
        private Range defaultValue;
        private double left;
        private double right;

        public RangeViewModel(Range model)
            : this(model, Range.ZeroToInf, null, null)
        {
        }

        public RangeViewModel(Range model, Range defaultValue)
            : this(model, defaultValue, null, null)
        {
        }

        public RangeViewModel(Range model, IRangeChangedObserver rangeChangedObserver)
            : this(model, Range.ZeroToInf, rangeChangedObserver, null)
        {
        }

        public RangeViewModel(Range model, IRangeChangedObserver rangeChangedObserver, UndoRedoManager undoRedoManager)
            : this(model, Range.ZeroToInf, rangeChangedObserver, undoRedoManager)
        {
        }

        public RangeViewModel(Range model, Range defaultValue, IRangeChangedObserver rangeChangedObserver)
            : this(model, defaultValue, rangeChangedObserver, null)
        {
        }

        /// <summary>
        /// A null model edits a fresh copy of the default; the right end may be set to infinity
        /// unless a caller turns that off.
        /// </summary>
        public RangeViewModel(Range model, Range defaultValue, IRangeChangedObserver rangeChangedObserver, UndoRedoManager undoRedoManager)
        {
            this.rangeChangedObserver = rangeChangedObserver;
            this.undoRedoManager = undoRedoManager;
            // A null default falls back to zero-to-infinity before the model is cloned from it, so
            // a null model is never cloned from null.
            this.defaultValue = defaultValue ?? Range.ZeroToInf;
            this.Model = model ?? this.defaultValue.Clone();
            // Seeds the fields directly rather than through Left and Right, so construction
            // records no undo step and raises no change.
            this.SetModel(this.Model);

            // Only the right flag starts true; the left one keeps its false default. Assigning the
            // field skips the PropertyChanged event that the property would raise.
            this.isRightInfinityPossible = true;
            this.SetRightInfinityCommand = new RelayCommand(this.setRightInfinity, this.isRightInfinityPossiblFunc);
            this.SetLeftInfinityCommand = new RelayCommand(this.setLeftInfinity, this.isLeftInfinityPossiblFunc);

            // Computed here because the handler that keeps it current is attached only on the next
            // line. Attaching it last keeps construction from notifying the observer.
            this.isDefault = this.Equals(this.defaultValue);
            this.PropertyChanged += this.rangeChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Range model)
        {
            this.left = model.Left;
            this.right = model.Right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Range GetModel(Range model)
        {
            // Mutates and returns the caller's instance rather than creating a new Range.
            model.Left = this.Left;
            model.Right = this.Right;

            return model;
        }

        public Range DefaultValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.defaultValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.defaultValue = value; }
        }

        public double Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return this.left; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The old value is captured before the field changes, so the recorded undo step
                // restores it by calling this setter again, which itself raises PropertyChanged.
                // Equal values are not filtered: assigning the current value still records a step
                // and notifies.
                double buf = this.left;

                if (this.undoRedoManager != null)
                {
                    this.undoRedoManager.Push<RangeViewModel>(new UndoRedoOperation<RangeViewModel>(x => x.Left = buf), this);
                }

                this.left = value;

                RaisePropertyChanged(nameof(this.Left));
            }
        }

        public double Right
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return this.right; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Mirrors Left. For example, with Right at 10, setting 20 records an operation
                // that sets Right back to 10.
                double buf = this.right;

                if (this.undoRedoManager != null)
                {
                    this.undoRedoManager.Push<RangeViewModel>(new UndoRedoOperation<RangeViewModel>(x => x.Right = buf), this);
                }

                this.right = value;

                RaisePropertyChanged(nameof(this.Right));
            }
        }

        private ICommand setRightInfinityCommand;
        public ICommand SetRightInfinityCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.setRightInfinityCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.setRightInfinityCommand = value; }
        }

        private ICommand setLeftInfinityCommand;
        public ICommand SetLeftInfinityCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.setLeftInfinityCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.setLeftInfinityCommand = value; }
        }  

        private bool isRightInfinityPossible;
        public bool IsRightInfinityPossible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isRightInfinityPossible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raising a change here also runs rangeChanged, so the observer is notified even
                // though Left and Right are untouched.
                this.isRightInfinityPossible = value;

                RaisePropertyChanged(nameof(this.IsRightInfinityPossible));
            }
        }

        private bool isLeftInfinityPossible;
        public bool IsLeftInfinityPossible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isLeftInfinityPossible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isLeftInfinityPossible = value;

                RaisePropertyChanged(nameof(this.IsLeftInfinityPossible));
            }
        }

        private bool isDefault;
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isDefault; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The event from this setter re-enters rangeChanged. By then IsDefault matches, so
                // setIsDefault does nothing further, but the observer is notified a second time
                // for the same edit.
                this.isDefault = value;

                RaisePropertyChanged(nameof(this.IsDefault));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Range range)
        {
            // A match needs both ends to pass IsAlmostEqual against the given range.
            return this.Left.IsAlmostEqual(range.Left) && this.Right.IsAlmostEqual(range.Right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setIsDefault()
        {
            // Flips the flag only on a mismatch, so an edit that keeps the default state raises no
            // IsDefault change.
            if (IsDefault != Equals(this.DefaultValue))
            {
                IsDefault = !IsDefault;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setRightInfinity()
        {
            this.Right = double.PositiveInfinity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isRightInfinityPossiblFunc()
        {
            // The command is enabled whenever Right is not already positive infinity.
            return !double.IsPositiveInfinity(this.Right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setLeftInfinity()
        {
            this.Left = double.NegativeInfinity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isLeftInfinityPossiblFunc()
        {
            // The same rule for the left end, checked against negative infinity.
            return !double.IsNegativeInfinity(this.Left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rangeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            setIsDefault();

            if (this.rangeChangedObserver != null)
            {
                // Passes the base class's parameterless GetModel result. This handler runs for
                // every property, including the two infinity flags and IsDefault.
                this.rangeChangedObserver.OnRangeChanged(GetModel());
            }
        }
    }
}
