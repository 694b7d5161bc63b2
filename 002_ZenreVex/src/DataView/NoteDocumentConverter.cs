/*
 * Turns stored note data into a FlowDocument and back. Saving pulls every HandView out of the
 * document and keeps each one as hand history text plus its offset from the document start, and
 * the rest is written as XAML. Loading parses the XAML, rebuilds each hand from its text and
 * pastes a new HandView at its stored offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;
using Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>,
        IConverter<FlowDocument, NoteBoxData>
    {
        private readonly string _hero;

        /// <summary>
        /// Hands rebuilt from stored notes underline this player's actions.
        /// </summary>
        public NoteDocumentConverter(string hero)
        {
            _hero = hero;
        }

        public FlowDocument Convert(NoteBoxData data)
        {
            FlowDocument doc;

            if (data == null)
            {
                return new FlowDocument();
            }

            // Stored hands are pasted in list order, which is document order, so earlier hands are
            // back in place before later offsets are resolved.
            doc = (FlowDocument) XamlReader.Parse(data.DocumentsXaml);

            foreach (var notedHand in data.NotedHands)
            {
                var hand = Hand.FromHandHistory(new StringBuilder(notedHand.Hh), null, null);

                // Hand history text that cannot be parsed is skipped, and the rest of the note
                // still loads.
                if (hand == null)
                    continue;

                PasteHandView(doc, notedHand.OffsetIndex, hand);
            }

            return doc;
        }

        /// <summary>
        /// This changes the passed document: its hand views are removed so they are not written
        /// into the XAML.
        /// </summary>
        public NoteBoxData Convert(FlowDocument doc)
        {
            var blocs = new List<Tuple<Paragraph, Inline>>();

            var data = new NoteBoxData();

            foreach (var p in doc.Blocks.OfType<Paragraph>())
            {
                foreach (var inline in p.Inlines.OfType<InlineUIContainer>())
                {
                    if (!(inline.Child is HandView))
                        continue;

                    data.NotedHands.Add(new NotedHand
                    {
                        Hh = (inline.Child as HandView).Hand.HH.ToString(),
                        OffsetIndex = doc.ContentStart.GetOffsetToPosition(inline.ContentStart)
                    });

                    blocs.Add(new Tuple<Paragraph, Inline>(p, inline));
                }
            }

            // Removal waits until the loops finish, because the inline collections cannot change
            // while they are being enumerated.
            foreach (var tuple in blocs)
            {
                tuple.Item1.Inlines.Remove(tuple.Item2);
            }

            data.DocumentsXaml = XamlWriter.Save(doc);
            return data;
        }

        /// <summary>
        /// Uses the same placement cases as NoteBox.InsertHand but adds no run or line break. An
        /// offset beyond the document, or one outside any paragraph, appends to the first
        /// paragraph.
        /// </summary>
        private void PasteHandView(FlowDocument doc, int absoluteIndex, Hand hand)
        {
            var ptr = doc.ContentStart.GetPositionAtOffset(absoluteIndex);

            if (ptr != null && ptr.Paragraph != null && ptr.Parent is Inline)
            {
                ptr.Paragraph.Inlines.InsertAfter(ptr.Parent as Inline, new InlineUIContainer(new HandView(hand, _hero)));

                return;
            }

            if (ptr == null || ptr.Paragraph == null)
            {
                var ui = new InlineUIContainer(new HandView(hand, _hero));

                FindParagraph(doc).Inlines.Add(ui);

                return;
            }

            ptr.Paragraph.Inlines.Add(new HandView(hand, _hero));
        }

        /// <summary>
        /// Returns the first paragraph, appending an empty one when the document has none.
        /// </summary>
        private Paragraph FindParagraph(FlowDocument doc)
        {
            var paragraph = doc.Blocks.OfType<Paragraph>().FirstOrDefault();

            if (paragraph == null)
            {
                paragraph = new Paragraph();
                doc.Blocks.Add(paragraph);
            }

            return paragraph;
        }
    }
}
