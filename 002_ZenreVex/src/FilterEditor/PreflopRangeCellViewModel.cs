using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One starting hand of the 13x13 preflop range grid.
    /// </summary>
    public class PreflopRangeCellViewModel : ObservableObject, ISelectable
    {
        private bool isSelected;

        public PreflopRangeCellViewModel(int column, int row, bool isSelected)
        {
            Column = column;
            Row = row;
            this.isSelected = isSelected;
        }

        public int Column { get; }

        public int Row { get; }

        /// <summary>
        /// The hand the cell stands for, e.g. "AKs".
        /// </summary>
        public string Name => PreflopDiagramHelper.ToPreflopCellAbbr(Row, Column);

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Sets the flag only on a change, so a repeated click gesture raises no notification.
        /// </summary>
        public void SetIsSelected(bool value)
        {
            if (isSelected != value)
                IsSelected = value;
        }
    }
}
