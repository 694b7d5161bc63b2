/*
 * A rich text box for notes where poker hands, dropped in or added through InsertHand, sit inline
 * as HandView elements among the typed text. Key presses, double clicks and drops set the public
 * IsDirty flag. Key presses also recompute IsEmpty, whose property callback raises IsEmptyChanged.
 * RootPar supplies the paragraph that appended hands go into, creating it when needed. Each hand
 * view widens the control and its page once it has loaded, so the hand always fits.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register("IsEmpty",
            typeof(bool), typeof(NoteBox), new PropertyMetadata(true, (o, args) =>
            {
                // The event is raised only from this callback, so assigning IsEmpty is the way to
                // notify listeners.
                if (args.NewValue != args.OldValue)
                    (o as NoteBox).RaiseIsEmptyChanged();
            }));

        public static readonly DependencyProperty HeronameProperty = DependencyProperty.Register("Heroname",
            typeof(string), typeof(NoteBox), new PropertyMetadata(null));

        public bool IsDirty;

        public bool IsEmpty
        {
            get { return (bool) GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        public string Heroname
        {
            get { return (string) GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        public event Action<NoteBox> IsEmptyChanged;

        /// <summary>
        /// Reading this property can change the document: when no Paragraph block exists, an empty
        /// one is appended and returned.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                Paragraph rootPar = null;

                if (Document.Blocks.Count > 0)
                    rootPar = Document.Blocks.OfType<Paragraph>().FirstOrDefault();

                if (rootPar == null)
                {
                    rootPar = new Paragraph();
                    Document.Blocks.Add(rootPar);
                }

                return rootPar;
            }
        }

        public NoteBox()
        {
            MouseDoubleClick += (o, e) => IsDirty = true;

            Drop += NoteBox_Drop;

            DragOver += (sender, args) =>
            {
                args.Effects = DragDropEffects.All;
                args.Handled = true;
            };

            KeyUp += (sender, args) =>
            {
                // Emptiness is recomputed after every key release, so typing into or clearing the
                // box updates IsEmpty and raises IsEmptyChanged on a change.
                IsEmpty = Document.IsEmpty();
                IsDirty = true;
            };
        }

        private void NoteBox_Drop(object sender, DragEventArgs e)
        {
            var hand = Common.DragDropArgsExtensions.GetDragData<Hand>(e);

            if (hand == null)
                return;

            // A drop past the end of the text can leave no next insertion position, giving a null
            // pointer, which InsertHand sends to the root paragraph.
            var insertPoint = GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection.Forward);
            InsertHand(hand, insertPoint);

            IsDirty = true;
        }

        /// <summary>
        /// There are three placements: a pointer inside an inline puts the hand view right after
        /// that inline, and no pointer or no paragraph sends it to the root paragraph. Any other
        /// pointer sends it to the pointer's own paragraph. The last two cases also add an empty
        /// run and a line break before the view and put the caret in that run, so typing continues
        /// on the line above the hand.
        /// </summary>
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            var handView = new HandView(hand, Heroname);
            var run = new Run();

            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline, new InlineUIContainer(handView));
            else if (pointer == null || pointer.Paragraph == null)
            {
                RootPar.Inlines.Add(run);

                RootPar.Inlines.Add(new LineBreak());

                RootPar.Inlines.Add(new InlineUIContainer(handView));
                Focus();

                CaretPosition = run.ContentStart;
            }
            else
            {
                pointer.Paragraph.Inlines.Add(run);

                pointer.Paragraph.Inlines.Add(new LineBreak());

                pointer.Paragraph.Inlines.Add(handView);
                Focus();

                CaretPosition = run.ContentStart;
            }

            // Width can only be measured once the view is part of the layout, hence the wait for
            // Loaded.
            handView.Loaded += HandView_Loaded;

            handView.MouseEnter += (sender, e) =>
            {
            };

            IsEmpty = false;
        }

        private void HandView_Loaded(object sender, RoutedEventArgs e)
        {
            ((HandView) sender).Loaded -= HandView_Loaded;
            AdjustMinWidthToHandViews();
        }

        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => { Focus(); }, System.Windows.Threading.DispatcherPriority.Input);

            // Places the caret at the end of the first inline of the first block.
            CaretPosition = Document.Blocks.FirstBlock.Cast<Paragraph>().Inlines.FirstInline.ContentEnd;
        }

        public void SetCaretBeforeFirstBlock()
        {
            // Focus goes through DispatcherHelper at Input priority, while the caret below is set
            // straight away.
            DispatcherHelper.Invoke(() => { Focus(); }, System.Windows.Threading.DispatcherPriority.Input);

            var p = Document.Blocks.FirstBlock as Paragraph;

            if (p == null)
                return;

            if (p.Inlines.FirstInline != null)
            {
                CaretPosition = p.Inlines.FirstInline.ElementStart;
                return;
            }

            CaretPosition = p.ContentStart;
        }

        /// <summary>
        /// Only hand views directly in RootPar are measured. MinWidth only ever grows: with
        /// MinWidth 100 and a hand measuring 300 wide, it becomes 315, and a later hand of 200
        /// leaves it at 315.
        /// </summary>
        public void AdjustMinWidthToHandViews()
        {
            foreach (var handView in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView).Select(x => x.Child.Cast<HandView>()))
            {
                // An unbounded size yields each view's natural width, unconstrained by the current
                // layout.
                handView.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                MinWidth = Math.Max(MinWidth, handView.DesiredSize.Width + 15);
            }

            Document.MinPageWidth = MinWidth;

            // A NaN PageWidth means automatic width, so it is set outright. Otherwise it is only
            // raised to the minimum.
            if (double.IsNaN(Document.PageWidth))
                Document.PageWidth = MinWidth;
            else
                Document.PageWidth = Math.Max(MinWidth, Document.PageWidth);

            // Keeps the maximum page width from falling below the new minimum.
            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }

        public void RaiseIsEmptyChanged()
        {
            if (IsEmptyChanged != null)
                IsEmptyChanged(this);
        }

        public bool GetIsEmpty()
        {
            return Document.IsEmpty();
        }

        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;
            // Setting IsEmpty here raises IsEmptyChanged when the new document's emptiness differs
            // from before.
            IsEmpty = doc.IsEmpty();

            return doc;
        }
    }
}
