using System.Windows.Input;
using Common;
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

        /// <summary>
        /// Puts a hands counter of the same filter into the cell instead, as an undoable step of
        /// the cell.
        /// </summary>
        public ICommand ShowAsHandsCounterCommand => new RelayCommand(() => ((StatsTableCellViewModel)Parent).SetContent(
            new HandsCounterCellContentViewModel(new HandsCounterCellContent { FilterId = FilterId }, UndoRedoManager, Parent)));
    }
}
