using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing a filter's stat; the filter id is both its entity and its filter.
    /// </summary>
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>, IFilterContainer
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }

        public int FilterId
        {
            get { return EntityId; }
            set { EntityId = value; }
        }
    }
}
