/*
 * Carries a text cell's text, alignments and font options between a TextCellContent model and the
 * editor: SetModel copies the model into fields, and GetModel writes them back. Only a change of
 * Text is pushed to the undo manager. The font options sit in a TemplatableViewModel that gets the
 * default font when the model has none, and they are saved back as null while they hold just that
 * default.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content with a text the user types in the cell. A change of the text is undoable.
    /// </summary>
    public class TextCellContentViewModel : ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
    {
        private string text;
        private string editableCharBuf;
        private bool isInEditMode;
        private VerticalAlignment verticalAlignment;
        private HorizontalAlignment horizontalAlignment;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;

        /// <summary>
        /// UndoRedoManager is set before SetModel because SetModel hands it to the new font options
        /// view model. With setModel false, the fields stay empty and FontOptions stays null until
        /// SetModel is called, which GetModel needs first.
        /// </summary>
        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            if (setModel)
            {
                SetModel(model);
            }
        }

        public UndoRedoManager UndoRedoManager { get; }

        public override void SetModel(TextCellContent model)
        {
            base.SetModel(model);
            // Writes the field rather than Text, so loading a model pushes no undo step, then
            // raises the change itself.
            text = model.Text;
            RaisePropertyChanged(nameof(Text));
            VerticalAlignment = model.VerticalAlignment;
            HorizontalAlignment = model.HorizontalAlignment;
            FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                model.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                x => new FontOptionsViewModel(x), UndoRedoManager);
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            // The model passed in is filled and returned, so it must not be null.
            model.Text = Text;
            // Null when there is no template and the font is null or default, so a cell loaded
            // without font options is saved without them.
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;
            return model;
        }

        public string Text
        {
            get { return text; }
            set
            {
                // A value equal to the current text adds no undo step.
                if (text == value)
                {
                    return;
                }

                var textBuf = text;
                // The old text is captured before the field changes, and the restore step assigns
                // it back through this setter.
                UndoRedoManager?.Push(x => x.Text = textBuf, this, "TextCell.Text");
                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// The characters typed on a cell before its editor opened; the editor appends them.
        /// </summary>
        public string EditableCharBuf
        {
            get { return editableCharBuf; }
            set
            {
                editableCharBuf = value;
                RaisePropertyChanged(nameof(EditableCharBuf));
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
