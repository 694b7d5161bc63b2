/*
 * Exposes a color string as a dialog model: SetModel and GetModel move the string in and out
 * through SelectedColor, whose setter raises SelectedColorChanged only when the value differs and
 * a property change on every assignment.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;

    using global::Common;

    public class ColorDialogViewModel : ViewModelBase<string>
    {
        private EventHandler<SingleValueEventArgs<string>> selectedColorChanged;
        private string                                     selectedColor;

        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged
        {
            add
            {
                EventHandler<SingleValueEventArgs<string>> previousHandler;
                EventHandler<SingleValueEventArgs<string>> newHandler;
                do
                {
                    // Lock-free add: retries until the combined delegate is stored over an
                    // unchanged field.
                    previousHandler = this.selectedColorChanged;
                    newHandler      = (EventHandler<SingleValueEventArgs<string>>)Delegate.Combine(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.selectedColorChanged, newHandler, previousHandler) != previousHandler);
            }
            remove
            {
                EventHandler<SingleValueEventArgs<string>> previousHandler;
                EventHandler<SingleValueEventArgs<string>> newHandler;
                do
                {
                    previousHandler = this.selectedColorChanged;
                    newHandler      = (EventHandler<SingleValueEventArgs<string>>)Delegate.Remove(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.selectedColorChanged, newHandler, previousHandler) != previousHandler);
            }
        }

        public ColorDialogViewModel(string model)
            : base(model, true)
        {
            // The empty handler keeps the delegate non-null after construction, so the setter
            // invokes it without a null check; nothing else holds a reference to it, so it cannot
            // be removed.
            this.selectedColorChanged += (sender, args) => { };
        }

        public override void SetModel(string model)
        {
            this.SelectedColor = model;
        }

        /// <summary>
        /// Ignores its argument and returns the current selection.
        /// </summary>
        public override string GetModel(string model)
        {
            return this.SelectedColor;
        }

        public string SelectedColor
        {
            get => this.selectedColor;

            set
            {
                // Strings compare by value: assigning the same text, or null over null, raises no
                // SelectedColorChanged, but the property change below still fires.
                bool changed = this.selectedColor != value;
                this.selectedColor = value;

                if (changed)
                {
                    this.selectedColorChanged(this, new SingleValueEventArgs<string>(value));
                }

                this.RaisePropertyChanged(nameof(this.SelectedColor));
            }
        }
    }
}
