/*
 * Keeps a selected vertical and horizontal alignment in step with nine boolean flags, one per cell
 * of a three-by-three grid, so a view can bind to either side. Setting a selected alignment raises
 * PreviewAlignmentChanged, rebuilds the flags through UpdateFlags, then raises AlignmentChanged
 * and a property change. Setting a flag raises a property change that the model's own handler
 * catches; the handler reads the row and column back from the flags and pushes them into the
 * selected alignments. The two paths call each other, so one change can raise the events several
 * times before the calls settle.
 */
namespace ZenreVex.Common
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;

    using global::Common;

    public class AlignmentDialogViewModel : ObservableObject
    {
        private EventHandler                      alignmentChanged;
        private EventHandler                      previewAlignmentChanged;
        /// <summary>
        /// Kept beside the flags; after UpdateFlags this pair and the single true flag agree when
        /// the values are Top, Center or Bottom and Left, Center or Right.
        /// </summary>
        private VerticalAlignment                 selectedVerticalAlignment;
        private HorizontalAlignment               selectedHorizontalAlignment;
        /// <summary>
        /// Grid flags. UpdateFlags leaves at most one of them true, but a binding can still set
        /// each one through its public setter.
        /// </summary>
        private bool                              isTopLeft;
        private bool                              isTopCenter;
        private bool                              isTopRight;
        private bool                              isCenterLeft;
        private bool                              isCenterCenter;
        private bool                              isCenterRight;
        private bool                              isBottomLeft;
        private bool                              isBottomCenter;
        private bool                              isBottomRight;

        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            this.selectedVerticalAlignment   = vertical;
            this.selectedHorizontalAlignment = horizontal;
            this.UpdateFlags(vertical, horizontal);
            // Subscribed after UpdateFlags, so the flag notification raised during construction
            // does not run the handler.
            this.PropertyChanged += this.OnSettingsModelPropertyChanged;
        }

        public event EventHandler AlignmentChanged
        {
            add
            {
                EventHandler previousHandler;
                EventHandler newHandler;
                do
                {
                    // Lock-free add: reads the current delegate, builds the combined one and
                    // stores it only if no other thread swapped the field in between; otherwise
                    // the loop retries with the fresh value.
                    previousHandler = this.alignmentChanged;
                    newHandler      = (EventHandler)Delegate.Combine(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.alignmentChanged, newHandler, previousHandler) != previousHandler);
            }
            remove
            {
                EventHandler previousHandler;
                EventHandler newHandler;
                do
                {
                    // Same loop for removal; Delegate.Remove yields null once the last handler is
                    // gone, which the null-conditional invokes tolerate.
                    previousHandler = this.alignmentChanged;
                    newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.alignmentChanged, newHandler, previousHandler) != previousHandler);
            }
        }    

        public event EventHandler PreviewAlignmentChanged
        {
            add
            {
                EventHandler previousHandler;
                EventHandler newHandler;
                do
                {
                    previousHandler = this.previewAlignmentChanged;
                    newHandler      = (EventHandler)Delegate.Combine(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.previewAlignmentChanged, newHandler, previousHandler) != previousHandler);
            }
            remove
            {
                EventHandler previousHandler;
                EventHandler newHandler;
                do
                {
                    previousHandler = this.previewAlignmentChanged;
                    newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                } while (Interlocked.CompareExchange(ref this.previewAlignmentChanged, newHandler, previousHandler) != previousHandler);
            }
        }

        private void OnSettingsModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches every flag name, as each starts with "Is"; the check is case-sensitive, so
            // the two Selected property names do not match and their notifications are ignored
            // here.
            if (e.PropertyName.Contains("Is"))
            {
                // Returns when no flag is set, as when a binding clears the last true flag; the
                // alignments then keep their old values until a flag is set again.
                if (!this.IsDefault())
                {
                    return;
                }

                // Raised here with a null sender, while the setters pass this.
                this.previewAlignmentChanged?.Invoke(null, EventArgs.Empty);

                // Each setter reached here raises its own preview and change events and calls
                // UpdateFlags again, so one flag change can raise several events. Both values are
                // read before either setter runs, as the vertical setter rebuilds the flags with
                // the old horizontal value.
                var vertical = this.GetVerticalAlignment();
                var horizontal = this.GetHorizontalAlignment();
                // Example: from Center/Center a binding sets IsTopLeft, giving Top and Left; the
                // vertical setter rebuilds the flags as Top/Center, whose notification re-enters
                // this handler, finds both values already equal and only raises events; the
                // horizontal setter then moves the grid to Top/Left.
                if (this.SelectedVerticalAlignment != vertical)
                {
                    this.SelectedVerticalAlignment = vertical;
                }

                if (this.SelectedHorizontalAlignment != horizontal)
                {
                    this.SelectedHorizontalAlignment = horizontal;
                }

                // Raised after any setter events, so listeners get a final AlignmentChanged even
                // when neither alignment differed.
                this.alignmentChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public void SetAlignment(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // The flag notification here can run the handler, which may already move the selected
            // alignments before the assignments below.
            this.UpdateFlags(vertical, horizontal);

            // Reading back through the flags turns a pair with no grid cell into Stretch on both
            // axes: SetAlignment(Top, Stretch) sets no flag, so both selected values become
            // Stretch. The setters have no equality check, so both lines raise their events even
            // when nothing changed.
            this.SelectedVerticalAlignment   = this.GetVerticalAlignment();
            this.SelectedHorizontalAlignment = this.GetHorizontalAlignment();
        }

        public void UpdateFlags(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // SetAll writes the fields without notifications, so clearing raises nothing and only
            // the one flag set below notifies, which runs the handler.
            this.SetAll(false);

            // A pair with Stretch on either axis matches no branch and leaves every flag false
            // with no notification at all. Example: UpdateFlags(Bottom, Center) clears all nine
            // and sets only IsBottomCenter.
            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Left)
            {
                this.IsTopLeft = true;
            }
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Center)
            {
                this.IsTopCenter = true;
            }
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Right)
            {
                this.IsTopRight = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Left)
            {
                this.IsCenterLeft = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Center)
            {
                this.IsCenterCenter = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Right)
            {
                this.IsCenterRight = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Left)
            {
                this.IsBottomLeft = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Center)
            {
                this.IsBottomCenter = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Right)
            { 
                this.IsBottomRight = true;
            }
        }

        public HorizontalAlignment GetHorizontalAlignment()
        {
            // Columns are checked Left, Center, Right, so if a binding has left several flags true
            // the leftmost column wins; Stretch means no flag is set. Example: only IsBottomCenter
            // true gives Center.
            if (this.IsTopLeft || this.IsCenterLeft || this.IsBottomLeft)
            {
                return HorizontalAlignment.Left;
            }

            if (this.IsTopCenter || this.IsCenterCenter || this.IsBottomCenter)
            {
                return HorizontalAlignment.Center;
            }

            if (this.IsTopRight || this.IsCenterRight || this.IsBottomRight)
            {
                return HorizontalAlignment.Right;
            }

            return HorizontalAlignment.Stretch;
        }

        public VerticalAlignment GetVerticalAlignment()
        {
            // Rows are checked Top, Center, Bottom, so the topmost set row wins; Stretch means no
            // flag is set.
            if (this.IsTopLeft || this.IsTopCenter || this.IsTopRight)
            {
                return VerticalAlignment.Top;
            }

            if (this.IsCenterLeft || this.IsCenterCenter || this.IsCenterRight)
            {
                return VerticalAlignment.Center;
            }

            if (this.IsBottomLeft || this.IsBottomCenter || this.IsBottomRight)
            {
                return VerticalAlignment.Bottom;
            }

            return VerticalAlignment.Stretch;
        }

        public VerticalAlignment SelectedVerticalAlignment
        {
            get => this.selectedVerticalAlignment;
            set
            {
                // Raised before the field changes, so preview listeners still read the old value;
                // with no equality check, every assignment raises all three notifications.
                this.previewAlignmentChanged?.Invoke(this, EventArgs.Empty);

                this.selectedVerticalAlignment = value;
                // Rebuilds the flags with the current horizontal value; that flag notification is
                // what re-enters the handler.
                this.UpdateFlags(value, this.SelectedHorizontalAlignment);

                this.alignmentChanged?.Invoke(this, EventArgs.Empty);
                this.RaisePropertyChanged(nameof(this.SelectedVerticalAlignment));
            }
        }

        public HorizontalAlignment SelectedHorizontalAlignment
        {
            get => this.selectedHorizontalAlignment;
            set
            {
                this.previewAlignmentChanged?.Invoke(this, EventArgs.Empty);

                this.selectedHorizontalAlignment = value;
                this.UpdateFlags(this.SelectedVerticalAlignment, value);

                this.alignmentChanged?.Invoke(this, EventArgs.Empty);
                this.RaisePropertyChanged(nameof(this.SelectedHorizontalAlignment));
            }
        }

        public bool IsTopLeft
        {
            get => this.isTopLeft;
            set
            {
                // No equality check: assigning the same value still notifies and reruns the
                // handler.
                this.isTopLeft = value;
                this.RaisePropertyChanged(nameof(this.IsTopLeft));
            }
        }

        public bool IsTopCenter
        {
            get => this.isTopCenter;
            set
            {
                this.isTopCenter = value;
                this.RaisePropertyChanged(nameof(this.IsTopCenter));
            }
        }

        public bool IsTopRight
        {
            get => this.isTopRight;
            set
            {
                this.isTopRight = value;
                this.RaisePropertyChanged(nameof(this.IsTopRight));
            }
        }

        public bool IsCenterLeft
        {
            get => this.isCenterLeft;
            set
            {
                this.isCenterLeft = value;
                this.RaisePropertyChanged(nameof(this.IsCenterLeft));
            }
        }

        public bool IsCenterCenter
        {
            get => this.isCenterCenter;
            set
            {
                this.isCenterCenter = value;
                this.RaisePropertyChanged(nameof(this.IsCenterCenter));
            }
        }

        public bool IsCenterRight
        {
            get => this.isCenterRight;
            set
            {
                this.isCenterRight = value;
                this.RaisePropertyChanged(nameof(this.IsCenterRight));
            }
        }

        public bool IsBottomLeft
        {
            get => this.isBottomLeft;
            set
            {
                this.isBottomLeft = value;
                this.RaisePropertyChanged(nameof(this.IsBottomLeft));
            }
        }

        public bool IsBottomCenter
        {
            get => this.isBottomCenter;
            set
            {
                this.isBottomCenter = value;
                this.RaisePropertyChanged(nameof(this.IsBottomCenter));
            }
        }

        public bool IsBottomRight
        {
            get => this.isBottomRight;
            set
            {
                this.isBottomRight = value;
                this.RaisePropertyChanged(nameof(this.IsBottomRight));
            }
        }

        private void SetAll(bool value)
        {
            this.isTopLeft = value;
            this.isTopCenter = value;
            this.isTopRight = value;
            this.isCenterLeft = value;
            this.isCenterCenter = value;
            this.isCenterRight = value;
            this.isBottomLeft = value;
            this.isBottomCenter = value;
            this.isBottomRight = value;
        }

        /// <summary>
        /// True when any flag is set; the handler uses it to skip notifications that leave the grid
        /// empty.
        /// </summary>
        private bool IsDefault()
        {
            return this.IsTopLeft || this.IsTopCenter || this.IsTopRight || this.IsCenterLeft || this.IsCenterCenter || this.IsCenterRight || this.IsBottomLeft || this.IsBottomCenter || this.IsBottomRight;
        }
    }
}
