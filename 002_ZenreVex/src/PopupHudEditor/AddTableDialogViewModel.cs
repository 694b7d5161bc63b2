using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The dialog choosing the columns and rows of a new stats table. The chosen size is added to
    /// the owner and remembered first among the recent sizes.
    /// </summary>
    public class AddTableDialogViewModel : ObservableObject
    {
        private readonly IAddTable owner;

        public AddTableDialogViewModel(IAddTable owner)
        {
            this.owner = owner;
            AddTableCommand = new RelayCommand<TableSize>(AddTableExecute, x => x != null && x.Columns > 0 && x.Rows > 0);
        }

        public RelayCommand<TableSize> AddTableCommand { get; }

        public List<TableSize> LastAddedTableSizes => ConfigPopupHudEditor.I.LastAddedTableSizes;

        private void AddTableExecute(TableSize size)
        {
            owner.AddTable(size.Columns, size.Rows);

            LastAddedTableSizes.RemoveAll(x => x.Equals(size));
            // A copy is remembered: the size the view edits stays its own.
            LastAddedTableSizes.Insert(0, new TableSize(size.Columns, size.Rows));
            ConfigPopupHudEditor.I.Save();
            RaisePropertyChanged(nameof(LastAddedTableSizes));
        }
    }
}
