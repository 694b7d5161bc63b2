/*
 * Picks the editor view model for a stored model by its runtime type, in a pattern-matching switch
 * where the first matching case wins. The undo manager and parent go to the view models whose
 * constructors take them; the badge, nickname, notes icon, notes and popup view models get no undo
 * manager. A model of any other type, or null, throws NotSupportedException.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor's view model of a stored content: of a page item's content or of a cell's.
    /// </summary>
    public static class EditorFactory
    {
        public static ViewModelBase GetViewModel(object model, UndoRedoManager undoRedoManager, object parent)
        {
            switch (model)
            {
                case TextCellContent text:
                    return new TextCellContentViewModel(text, undoRedoManager, parent, true);
                // StatCellContent<Filter> and StatCellContent<ExpressionStat> are distinct closed
                // types, so each reaches its own view model.
                case StatCellContent<Filter> filterStat:
                    return new FilterCellContentViewModel(filterStat, undoRedoManager, parent);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewModel(expressionStat, undoRedoManager, parent);
                case BadgeCellContent badge:
                    return new BadgeCellContentViewModel(badge, true, parent);
                case NicknameCellContent nickname:
                    // Nickname and notes icon share one view model type, told apart only by the
                    // name ToString shows.
                    return new FixedCellContentViewModel<NicknameCellContent>(nickname, "Nickname", parent);
                case NotesIconCellContent notesIcon:
                    return new FixedCellContentViewModel<NotesIconCellContent>(notesIcon, "Notes", parent);
                case HandsCounterCellContent handsCounter:
                    return new HandsCounterCellContentViewModel(handsCounter, undoRedoManager, parent);
                case PostflopDiagramCellContent postflopDiagram:
                    return new PostflopDiagramCellContentViewModel(postflopDiagram, undoRedoManager, parent);
                case StatsTable table:
                    return new StatsTableViewModel(table, undoRedoManager, parent);
                case PreflopDiagramOptions preflopDiagram:
                    return new PreflopDiagramViewModel(preflopDiagram, undoRedoManager, parent);
                case NotesContainer notes:
                    return new NotesContainerViewModel(notes, parent);
                case HandsContainer hands:
                    return new HandsContainerViewModel(hands, undoRedoManager, parent);
                case Popup popup:
                    return new PopupViewModel(popup, parent);
                default:
                    // A null model matches no type pattern and lands here, with nothing after "for
                    // " in the message.
                    throw new System.NotSupportedException("The editor has no view model for " + model?.GetType().Name);
            }
        }
    }
}
