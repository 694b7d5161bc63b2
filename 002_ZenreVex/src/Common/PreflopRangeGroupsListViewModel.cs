using System.Collections.Generic;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The colour ranges of the preflop action profit values, edited as a list with its own undo
    /// history.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ListViewModel<ColorRange, ColorRangeViewModel>
    {
        public PreflopRangeGroupsListViewModel(List<ColorRange> model) : base(model, new UndoRedoManager())
        {
        }
    }
}
