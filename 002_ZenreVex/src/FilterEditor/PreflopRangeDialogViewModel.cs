/*
 * Edits a preflop hand range as a grid of selectable cells and tracks whether every cell is
 * selected. SetModel turns each of the 169 flags into a cell. Each cell is placed at the column
 * and row that PreflopDiagramHelper gives for its index, and GetModel reads the cells back through
 * the same mapping, so index order survives the round trip. Any PropertyChanged from a cell reruns
 * the full check, so the select-all, clear and invert commands and toggles from the selection
 * scope all keep IsFullPreflopRange current. IsFullChanged fires only when that flag actually
 * flips.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor
{
    public class PreflopRangeDialogViewModel : ViewModelBase<bool[]>, ISelectionScope
    {
        #region Private Fields

        private Action isFullChanged;
        private ObservableCollection<PreflopRangeCellViewModel> cells;
        private bool isFull;
        private ICommand selectAllCommand;
        private ICommand unselectAllCommand;
        private ICommand invertCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Edits a range of 169 flags, one per starting hand.
        /// </summary>
        public PreflopRangeDialogViewModel(bool[] model)
            : base(model, false, null)
        {
            // A no-op handler lets IsFullPreflopRange raise the event without a null check.
            isFullChanged = () => { };
            // Cells must exist before SetModel runs, because SetModel appends to it rather than
            // creating it.
            Cells = new ObservableCollection<PreflopRangeCellViewModel>();
            Initialization();
            SetModel(model);
        }

        #endregion

        #region Events

        public event Action IsFullChanged
        {
            add { isFullChanged += value; }
            remove { isFullChanged -= value; }
        }

        #endregion

        #region Public Methods

        public override void SetModel(bool[] model)
        {
            // Expects a model of at least 169 flags. The full check runs after every append, so
            // the flag can flip while cells are still being added: for example, it is true after a
            // selected first cell and becomes false once an unselected one follows.
            for (int i = 0; i < 169; i++)
            {
                var cell = new PreflopRangeCellViewModel(PreflopDiagramHelper.GetColumn(i),
                    PreflopDiagramHelper.GetRow(i), model[i]);
                Cells.Add(cell);
                cell.PropertyChanged += (a, b) => OnCheckIsFull();
                OnCheckIsFull();
            }
        }

        public override bool[] GetModel(bool[] model)
        {
            for (int i = 0; i < 169; i++)
            {
                // GetCell scans the whole collection, so each lookup is linear. The caller's array
                // is filled in place and also returned.
                model[i] = GetCell(PreflopDiagramHelper.GetColumn(i), PreflopDiagramHelper.GetRow(i)).IsSelected;
            }

            return model;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<PreflopRangeCellViewModel> Cells
        {
            get { return cells; }
            set
            {
                cells = value;
                RaisePropertyChanged("Cells");
            }
        }

        public bool IsFullPreflopRange
        {
            get { return isFull; }
            set
            {
                var changed = isFull != value;
                isFull = value;

                // Listeners hear only real flips, while bindings are notified on every assignment.
                if (changed)
                    isFullChanged();

                RaisePropertyChanged("IsFullPreflopRange");
            }
        }

        public ICommand SelectAllCommand
        {
            get { return selectAllCommand; }
            set { selectAllCommand = value; }
        }

        public ICommand UnselectAllCommand
        {
            get { return unselectAllCommand; }
            set { unselectAllCommand = value; }
        }

        public ICommand InvertCommand
        {
            get { return invertCommand; }
            set { invertCommand = value; }
        }

        #endregion

        #region Private Methods

        private void Initialization()
        {
            SelectAllCommand = new RelayCommand(SelectAll);
            UnselectAllCommand = new RelayCommand(UnselectAll);
            InvertCommand = new RelayCommand(Invert);
        }

        private void Invert()
        {
            Cells.ForEach(x => x.IsSelected = !x.IsSelected);
        }
        
        private void SelectAll()
        {
            // Only cells not yet selected are touched, and each assignment still triggers a full
            // recheck through the cell handlers.
            Cells.Where(x => !x.IsSelected).ForEach(x => x.IsSelected = true);
        }

        public PreflopRangeCellViewModel GetCell(int column, int row)
        {
            return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
        }

        private void UnselectAll()
        {
            Cells.ForEach(x => x.IsSelected = false);
        }

        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            var viewModel = args.Source.Cast<PreflopRangeCellViewModel>();
            // Toggles the selection of the cell where the gesture started.
            viewModel.SetIsSelected(!viewModel.IsSelected);
        }

        private void OnCheckIsFull()
        {
            // All runs over the whole collection, so this is true only when every cell is
            // selected, and also true for an empty collection.
            IsFullPreflopRange = Cells.All(x => x.IsSelected);
        }
        #endregion
    }
}
