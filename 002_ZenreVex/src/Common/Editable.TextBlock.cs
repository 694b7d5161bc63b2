using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Common;

namespace ZenreVex.Common
{
    //
    // Summary:
    //     Represents a TextBlock whose Text property can be edited when in Edit
    //     mode.
    public class EditableTextBlock : TextBlock
    {
        public static readonly DependencyProperty AllowEditProperty;
        private EditableTextBlockAdorner _adorner;
        //
        // Summary:
        //     Identifies the EditableTextBlock.IsInEditMode dependency
        //     property.
        public static readonly DependencyProperty IsInEditModeProperty;
        //
        // Summary:
        //     Identifies the EditableTextBlock.SwitchToEditModeCommand dependency
        //     property.
        public static readonly DependencyProperty SwitchToEditModeCommandProperty;
        public static readonly DependencyProperty MaxLengthProperty;

        //
        // Summary:
        //     Gets or sets a value that indicates whether the text displayed by the EditableTextBlock
        //     control is editable.
        //
        // Returns:
        //     true if the text displayed is editable; otherwise, false. The default is true.
        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets a value that indicates whether the EditableTextBlock
        //     control is in edit mode.
        //
        // Returns:
        //     true if the EditableTextBlock is in edit mode; otherwise,
        //     false. The default is false.
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public ICommand SwitchToEditModeCommand
        {
            get { return (ICommand)GetValue(SwitchToEditModeCommandProperty); }
            set { SetValue(SwitchToEditModeCommandProperty, value); }
        }

        private static void DoNothingForNow() { }

        /// <summary>
        /// Adds the editing adorner on entering edit mode and removes it on leaving. Any exception
        /// is logged, not rethrown.
        /// </summary>
        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var editableTextBlock = d as EditableTextBlock;

                if (editableTextBlock == null) return;

                /* Attach the Adorner to the AdornerLayer the 1st time */
                if (!editableTextBlock.IsLoaded)
                {
                    // Before load there is no adorner layer to attach to, so the change is
                    // replayed once the control has loaded.
                    editableTextBlock.Loaded += (s, e1) => OnIsInEditModeChanged(d, e);
                    return;
                }

                // Null when no adorner layer sits above the element; the Add below then throws and
                // the exception is logged.
                var layer = AdornerLayer.GetAdornerLayer(editableTextBlock);

                if (editableTextBlock.IsInEditMode)
                {
                    /* Create Singleton bool, so as to call the following block of code only once per class instance !! */
                    if (editableTextBlock._adorner == null)
                    {
                        // Created once per instance and reused on later entries, so the text box
                        // handlers are hooked only once.
                        editableTextBlock._adorner = new EditableTextBlockAdorner(editableTextBlock);
                        editableTextBlock._adorner.TextBoxKeyUp += editableTextBlock.TextBoxOnKeyUp;
                        editableTextBlock._adorner.TextBoxLostFocus += editableTextBlock.OnTextBoxLostFocus;
                    }
                    layer.Add(editableTextBlock._adorner);
                    return;
                }

                // GetAdorners returns null when the element has no adorners.
                Adorner[] adorners = layer.GetAdorners(editableTextBlock);

                /* Remove the EditableTextBlockAdorner when leaving edit mode */
                if (adorners != null)
                    foreach (var el in adorners)
                        if (el is EditableTextBlockAdorner)
                            layer.Remove(el);

                // Re-reads Text from its binding source, so the block shows the source's value
                // after editing ends.
                var expression = editableTextBlock.GetBindingExpression(TextProperty);
                expression?.UpdateTarget();
            }
            catch (Exception ex)
            {
                Logger.Main.LogException("in Editable.TextBlock", ex);
            }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Losing focus only ends editing; it does not itself write the text to a binding source.
        /// </summary>
        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            IsInEditMode = false;
        }

        /// <summary>
        /// Return and Escape both just leave edit mode. Committing or restoring the text is handled
        /// by the adorner's key-down handler.
        /// </summary>
        private void TextBoxOnKeyUp(object o, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Return)
                IsInEditMode = false;
            else if (keyEventArgs.Key == Key.Escape)
                IsInEditMode = false;
        }

        /// <summary>
        /// A middle-button press enters edit mode at once. Any other button needs a double click
        /// (ClickCount 2). Nothing happens when AllowEdit is false.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (AllowEdit)
            {
                if(e.MiddleButton == MouseButtonState.Pressed)
                {
                    IsInEditMode = true;
                    return;
                }

                if (e.ClickCount == 2)
                {
                    IsInEditMode = true;
                }
            }
        }
        public EditableTextBlock()
        {
        }

        static EditableTextBlock()
        {
            IsInEditModeProperty = DependencyProperty.Register
                ("IsInEditMode", typeof(bool), typeof(EditableTextBlock), new UIPropertyMetadata(false, OnIsInEditModeChanged));
            // The metadata default is one instance shared by every EditableTextBlock, and it does
            // nothing when executed.
            SwitchToEditModeCommandProperty = DependencyProperty.Register
                ("SwitchToEditModeCommand", typeof(ICommand), typeof(EditableTextBlock), new PropertyMetadata(new RelayCommand(DoNothingForNow)));
            // Defaults to 0.
            MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(EditableTextBlock), new UIPropertyMetadata(0));
            // Editing is allowed unless turned off.
            AllowEditProperty = DependencyProperty.Register("AllowEdit", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true));
        }
    }
}
