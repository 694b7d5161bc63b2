/*
 * Bindable state of a grid cell: its row, its column and a selected flag, each raising a change
 * notification, plus a SelectCell command assigned from outside.
 */
#region

using System.Windows.Input;
using Common;

#endregion

namespace ZenreVex.Common
{
    public class TableSizeSelectionCellViewModel : ObservableObject
    {
        private int row;

        private int column;

        private bool isSelected;
        public int Row
        {
            get { return row; }
            // RaisePropertyChanged is called on every set, even when the value is unchanged.
            set { row = value; RaisePropertyChanged(); }
        }

        public int Column
        {
            get { return column; }
            set { column = value; RaisePropertyChanged(); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged(); }
        }

        public ICommand SelectCell { get; set; }

        private void SelectItem()
        {
            IsSelected = true;
        }
    }
}
