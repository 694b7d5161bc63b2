/*
 * Shows a text cell as a transparent border whose child is either a TextBlock bound to the view
 * model's Text and FontOptions.Value, or an editable TextBox while the view model's IsInEditMode
 * is true. The view model is read lazily from DataContext and cached, and a DataContext change
 * moves any open edit back to the old view model before rebuilding. Changes to the view model's
 * IsInEditMode and alignment properties switch the child or copy the alignment. Leaving edit mode
 * through lost focus, Escape or Return runs SetView, which copies the TextBox text into the view
 * model before replacing it.
 */
namespace ZenreVex.PopupHudEditor
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.Properties;
    using Microsoft.Practices.Prism.Commands;
    using PopupHudEditor;
    using Model;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    public class TextCellContentViewManual : Border
    {
        private TextCellContentViewModel viewModel;
        private StatsTableCellViewModel statsTableCellViewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);
            this.Unloaded += this.OnUnloaded;
            this.Loaded += this.OnLoaded;
            // A transparent brush, unlike no brush, makes the whole border area respond to the
            // mouse even where no text is shown.
            this.Background = Brushes.Transparent;

            // Assumes DataContext already holds a TextCellContentViewModel at this point, because
            // ViewModel is dereferenced directly.
            if (ViewModel.IsInEditMode)
            {
                this.InitEditMode();
            }
            else
            {
                this.SetView();
            }

            this.ViewModel.PropertyChanged += this.OnPropertyChanged;
            // Alignment is copied once here, and later changes arrive through the view model's
            // PropertyChanged handler.
            this.VerticalAlignment = ViewModel.VerticalAlignment;
            this.HorizontalAlignment = ViewModel.HorizontalAlignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewModelChanged()
        {
            // Runs after the cached view model has been replaced, so the child is rebuilt from the
            // new view model's state.
            if (this.ViewModel.IsInEditMode)
            {
                this.InitEditMode();
            }
            else
            {
                this.SetView();
            }

            this.ViewModel.PropertyChanged += this.OnPropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                // Only a swap from one TextCellContentViewModel to another is handled, so a change
                // to or from null or another type keeps the cached view model and its
                // subscription.
                if (e.NewValue != e.OldValue && e.OldValue is TextCellContentViewModel && e.NewValue is TextCellContentViewModel)
                {
                    ((TextCellContentViewModel)e.OldValue).PropertyChanged -= this.OnPropertyChanged;
                    // An open editor belongs to the old view model, so its text goes back there.
                    if (this.Child is TextBox)
                    {
                        ((TextCellContentViewModel)e.OldValue).Text = ((TextBox)this.Child).Text;
                        ((TextBox)this.Child).LostFocus -= this.BorderOnLostFocus;
                        // Clearing the child stops SetView from copying the old editor's text into
                        // the new view model.
                        this.Child = null;
                    }
                    this.viewModel = e.NewValue as TextCellContentViewModel;

                    this.OnViewModelChanged();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three property names are acted on, and other changes such as Text reach
            // the TextBlock through its binding.
            if (e.PropertyName == "VerticalAlignment")
            {
                this.VerticalAlignment = ViewModel.VerticalAlignment;
            }
            else if (e.PropertyName == "HorizontalAlignment")
            {
                this.HorizontalAlignment = ViewModel.HorizontalAlignment;
            }
            else if (e.PropertyName == "IsInEditMode")
            {
                this.EditModeChanged(ViewModel.IsInEditMode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stops reacting to view model changes while the element is out of the tree.
            ViewModel.PropertyChanged -= this.OnPropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Attaches again after an unload; removing first keeps a single subscription.
            ViewModel.PropertyChanged -= this.OnPropertyChanged;
            ViewModel.PropertyChanged += this.OnPropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditModeChanged(bool editMode)
        {
            if (editMode)
            {
                this.InitEditMode();
            }
            else
            {
                this.SetView();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitEditMode()
        {
            // The editor starts with Text followed by EditableCharBuf, so a character typed to
            // start editing is kept in the editor's text.
            TextBoxNoMenu textBoxNoMenu = null;
            textBoxNoMenu = this.CreateTextBox();
            this.Child = textBoxNoMenu;
            textBoxNoMenu.Loaded += this.OnEditableView_Loaded;
            textBoxNoMenu.LostFocus += this.BorderOnLostFocus;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetView()
        {
            // Copying the TextBox text back here is what commits an edit when edit mode ends.
            if (this.Child != null)
            {
                if (this.Child is TextBox)
                {
                    this.ViewModel.Text = ((TextBox)this.Child).Text;
                }

                this.Child = null;
            }

            // Empty or whitespace-only text leaves no child, so only the transparent border
            // remains to be clicked.
            if (!string.IsNullOrWhiteSpace(this.ViewModel.Text))
            {
                var textBlock = new TextBlock();
                //text block must have direct binding
                BindingOperations.SetBinding(textBlock, FontOptions.ValueProperty, new Binding("FontOptions.Value"));
                BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, new Binding("Text") { Mode = BindingMode.OneWay });
                this.Child = textBlock;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditableView_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox) sender;

            textBox.Focus();

            // A non-null EditableCharBuf means editing began by typing, so the caret goes after
            // the appended characters and the buffer is cleared so it is not appended again.
            if (this.ViewModel.EditableCharBuf != null)
            {
                textBox.CaretIndex = textBox.Text.Length;
                this.ViewModel.EditableCharBuf = null;
            }
            else
            {
                // GetCharacterIndexFromPoint returns -1 when no character is found at the point,
                // so the caret is only moved for a real hit, such as index 3 when clicking on the
                // fourth character.
                if (textBox.GetCharacterIndexFromPoint(Mouse.GetPosition(textBox), true) >= 0)
                {
                    textBox.CaretIndex = textBox.GetCharacterIndexFromPoint(Mouse.GetPosition(textBox), true);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BorderOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Setting IsInEditMode false raises PropertyChanged, which runs SetView and commits
            // the text. The handler is removed because this TextBox is about to be discarded.
            this.ViewModel.IsInEditMode = false;
            var textBox = (TextBox)sender;
            textBox.LostFocus -= this.BorderOnLostFocus;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TextBoxNoMenu CreateTextBox()
        {
            // No padding, border or background, so the editor lines up with the TextBlock it
            // replaces.
            var tb = new TextBoxNoMenu
            {
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Text = this.ViewModel.Text + this.ViewModel.EditableCharBuf,
                TextWrapping = TextWrapping.WrapWithOverflow,
            };

            tb.PreviewKeyDown += this.TbOnPreviewKeyDown;
            tb.KeyDown += this.TbOnKeyDown;
            tb.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));
            return tb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TbOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tb = (TextBox)sender;
            // Only with the caret at the end of the text does an arrow key, Left included, move
            // focus to the nearest focusable ancestor whose DataContext is an IKeyboardScope, and
            // the lost focus then ends edit mode.
            if (tb.CaretIndex == tb.Text.Length)
            {
                var elem = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);
                if (elem != null && e.Key.IsArrow())
                {
                    Keyboard.Focus(elem);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TbOnKeyDown(object sender, KeyEventArgs e)
        {
            var tb = (TextBox) sender;
            // Only Control alone counts, so Ctrl+Shift+Return falls to the Return branch below.
            // The newline is appended at the end of the text, not at the caret, and editing
            // continues.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control)
            {
                tb.Text += "\n";
                tb.CaretIndex = tb.Text.Length + 1;
                return;
            }
            // Escape keeps the typed text just as Return does, because SetView copies it either
            // way. Moving focus ends editing through LostFocus, and the direct reset is used only
            // when no keyboard scope is found.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                var elem = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x=>x.Focusable);
                if (elem != null)
                {
                    Keyboard.Focus(elem);
                    return;
                }

                this.ViewModel.IsInEditMode = false;
            }
        }

        #region Properties
        private TextCellContentViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stays null, and DataContext is read again on each call, until DataContext holds
                // a TextCellContentViewModel.
                if (this.viewModel == null)
                {
                    this.viewModel = this.DataContext as TextCellContentViewModel;
                }

                return this.viewModel;
            }
        }

        private StatsTableCellViewModel StatsTableCellViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.statsTableCellViewModel == null)
                {
                    // Takes the DataContext of the grandparent in the visual tree and caches it
                    // once it is non-null.
                    var parent = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(this) as FrameworkElement) as FrameworkElement;
                    this.statsTableCellViewModel = parent.DataContext as StatsTableCellViewModel;
                }
                return this.statsTableCellViewModel;
            }
        }
        #endregion
    }
}
