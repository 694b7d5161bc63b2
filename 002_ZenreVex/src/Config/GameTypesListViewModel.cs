/*
 * A list view model over GameTypeOption items. Each item gets a view model that reports any
 * property change and has this list as its parent, and the undo-redo manager is optional.
 */
using System.Collections.Generic;
using Common.SmartInspectNS;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Config
{
    public class GameTypesListViewModel : ListViewModel<GameTypeOption, GameTypeOptionViewModel>
    {
        public GameTypesListViewModel(List<GameTypeOption> model, UndoRedoManager undoRedoManager = null) : base(model, undoRedoManager, null) { }

        public override GameTypeOptionViewModel CreateViewModelInstance(GameTypeOption model)
        {
            return new GameTypeOptionViewModel(model, notifyAnyPropertyChanged: true, parent: this);
        }
    }
}
