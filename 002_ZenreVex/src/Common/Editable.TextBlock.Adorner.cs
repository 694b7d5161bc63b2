using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public partial class EditableTextBlockAdorner : Adorner
    {
        // <summary>
        // A collection of UIElements that will be drawn on top of the parent UIElement
        // </summary>
        private readonly VisualCollection _visuals;

        // <summary>
        // The UIelement that will be drawn on top of the parent UIElement
        // </summary>
        private readonly TextBox _textBox;

        // <summary>
        // The UIElement we are attching to.
        // </summary>
        private readonly TextBlock _parentElement;

        //
        // Summary:
        //     Gets or sets the brush to use when drawing the passed UIElement.
        private Brush _textBoxOutlineBrush;

        private string undoText;

        /// <summary>
        /// A text box over the block, bound to the block's text; the text is written back only on
        /// Return (see OnTextBoxKeyDown).
        /// </summary>
        public EditableTextBlockAdorner(EditableTextBlock adornedElement)
            : base(adornedElement)
        {
            _visuals = new VisualCollection(this);
            _parentElement = adornedElement;
            _textBoxOutlineBrush = Brushes.Gray;
            undoText = adornedElement.Text;

            _textBox = new TextBox
            {
                MaxLength = adornedElement.MaxLength,
                FontSize = adornedElement.FontSize,
                FontFamily = adornedElement.FontFamily,
            };
            // The box edits the source the block's text is bound to; an unbound block only gives
            // its text to start from.
            var textBinding = BindingOperations.GetBinding(adornedElement, TextBlock.TextProperty);
            if (textBinding != null)
            {
                var binding = new Binding { Path = textBinding.Path, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit };
                if (textBinding.Source != null)
                    binding.Source = textBinding.Source;
                else
                    _textBox.DataContext = adornedElement.DataContext;
                _textBox.SetBinding(TextBox.TextProperty, binding);
            }
            else
            {
                _textBox.Text = adornedElement.Text;
            }

            _textBox.KeyDown += OnTextBoxKeyDown;
            _textBox.Loaded += _textBox_Loaded;
            _visuals.Add(_textBox);
        }

        /// <summary>
        /// Return writes the text without "\r\n" pairs to the binding source. Escape first restores
        /// undoText and writes that instead. Other keys leave the source untouched.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs textBoxKeyDownEventArgs)
        {
            BindingExpression expression;
            /* Update the TextBlock.text binding when pressing the Return key */
            if (textBoxKeyDownEventArgs.Key == Key.Return)
            {
                // Only the pair "\r\n" is removed; a lone "\r" or "\n" stays in the text.
                _textBox.Text = _textBox.Text.Replace("\r\n", string.Empty);
                expression = _textBox.GetBindingExpression(TextBox.TextProperty);
            }
            else if (textBoxKeyDownEventArgs.Key == Key.Escape)
            {
                _textBox.Text = undoText;
                expression = _textBox.GetBindingExpression(TextBox.TextProperty);
            }
            else
                return;

            // Null when Text is not bound, in which case nothing is written back.
            expression?.UpdateSource();
        }

        /// <summary>
        /// Override visual children count
        /// </summary>
        protected override int VisualChildrenCount => _visuals.Count;

        /// <summary>
        /// Override visual children
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // index must be below VisualChildrenCount.
            return _visuals[index];
        }

        //
        // Summary:
        //     When overridden in a derived class, positions child elements and determines
        //     a size for a System.Windows.FrameworkElement derived class.
        //
        // Parameters:
        //   finalSize:
        //     The final area within the parent that this object should use to arrange itself
        //     and its children.
        //
        // Returns:
        //     The actual size that is used after the element is arranged in layout.
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The box is 50 units wider and half again as tall as the block's desired size. A
            // 100×20 block gives a 150×30 box. Focus is taken on every arrange pass.
            _textBox.Arrange(new Rect(0, 0, _parentElement.DesiredSize.Width + 50, _parentElement.DesiredSize.Height * 1.5));
            _textBox.Focus();
            return finalSize;
        }
        //
        // Summary:
        //     Draws the content of a System.Windows.Media.DrawingContext object during the
        //     render pass of a System.Windows.Controls.Panel element.
        //
        // Parameters:
        //   drawingContext:
        //     The drawing instructions for a specific element. This context is provided to
        //     the layout system.
        protected override void OnRender(DrawingContext drawingContext)
        {
            /* Draw a Border around OUToFW UIelement */
            drawingContext.DrawRectangle(null, new Pen { Brush = _textBoxOutlineBrush, Thickness = 1 }, new Rect(0, 0, _parentElement.DesiredSize.Width + 50, _parentElement.DesiredSize.Height * 1.5));
        }

        /// <summary>
        /// Forwarded straight to the inner text box, so handlers receive the TextBox as sender.
        /// </summary>
        public event RoutedEventHandler TextBoxLostFocus
        {
            add => _textBox.LostFocus += value;
            remove => _textBox.LostFocus -= value;
        }

        public event KeyEventHandler TextBoxKeyUp
        {
            add => _textBox.KeyUp += value;
            remove => _textBox.KeyUp -= value;
        }

        /// <summary>
        /// Puts the caret after the last character. Null or empty text leaves the caret where it
        /// is.
        /// </summary>
        private void _textBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_textBox.Text) == false)
                _textBox.CaretIndex = _textBox.Text.Length;
        }
    }
}
