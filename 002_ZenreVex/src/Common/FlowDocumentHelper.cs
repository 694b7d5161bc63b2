/*
 * Lets a Paragraph be bound onto a FlowDocument through an attached property. On every change of
 * the value, the change callback treats the target as a FlowDocument, empties its blocks and
 * inserts the new paragraph, so the document shows at most that one paragraph.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public class FlowDocumentHelper
    {
        #region Dependency properties

        /// <summary>
        /// The default is null, so the callback does not run until a value is first set; later
        /// resets to null still raise it.
        /// </summary>
        public static readonly DependencyProperty ParagraphProperty = DependencyProperty.RegisterAttached(
            "Paragraph",
            typeof(Paragraph),
            typeof(FlowDocumentHelper),
            new PropertyMetadata(
                null,
                OnChanged
            )
        );

        #endregion

        #region Getters/Setters

        public static Paragraph GetParagraph(DependencyObject obj)
        {
            return (Paragraph)obj.GetValue(ParagraphProperty);
        }

        public static void SetParagraph(DependencyObject obj, Paragraph value)
        {
            obj.SetValue(ParagraphProperty, value);
        }

        #endregion

        #region Events

        private static void OnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var flowDocument = sender as FlowDocument;
            
            // Clearing first keeps the document at no more than one block; a Paragraph already owned by
            // another document cannot be added here.
            flowDocument.Blocks.Clear();
            var paragraph = GetParagraph(sender);
            // A null value only clears, which leaves the document with no blocks.
            if (paragraph != null)
                flowDocument.Blocks.Add(paragraph);
        }

        #endregion
    }
}
