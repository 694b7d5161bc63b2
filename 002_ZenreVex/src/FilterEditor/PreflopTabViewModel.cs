/*
 * Presents the preflop part of a filter: hand details and a 169-flag preflop range, each edited by
 * its own child view model. SetModel builds both children from the filter and subscribes to their
 * change events, and GetModel writes their results back into the same filter. IsDefault is true
 * only when the hand details are at their defaults and every range cell is selected. It is
 * recomputed whenever either child reports a change. Selected is raised when the tab becomes
 * selected.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class PreflopTabViewModel : ViewModelBase<Filter>, ISelectable
    {
        #region Private Fields

        private Action<PreflopTabViewModel> selected;
        private UndoRedoManager undoRedoManager;
        private bool isSelected;
        private HandDetailsViewModel handDetails;
        private PreflopRangeDialogViewModel preflopRange;
        private bool isDefault;

        #endregion

        #region Events

        public event Action<PreflopTabViewModel> Selected
        {
            add { selected += value; }
            remove { selected -= value; }
        }

        #endregion

        #region Public Properties

        public UndoRedoManager UndoRedoManager
        {
            get { return undoRedoManager; }
            set { undoRedoManager = value; }
        }
        #endregion

        #region Public Constructors

        public PreflopTabViewModel(Filter model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // A no-op handler lets IsSelected raise the event without a null check.
            selected = a => { };
        }

        #endregion

        #region Public Methods

        public override void SetModel(Filter model)
        {
            HandDetails = new HandDetailsViewModel(model.HandOptions, true);
            PreflopRange = new PreflopRangeDialogViewModel(model.HandStregth.PreflopRange);
            PreflopRange.IsFullChanged += OnHandChanged;
            // Computes IsDefault once for the new children, since the subscriptions only catch
            // later changes.
            OnHandChanged();

            HandDetails.IsDefaultChanged += OnHandChanged;
        }

        public override Filter GetModel(Filter model)
        {
            model.HandOptions = HandDetails.GetModel();
            model.HandStregth.PreflopRange = PreflopRange.GetModel();
            // This flag is derived again from the written flags rather than read from
            // PreflopRange, so the stored flag always matches the stored range. For example, one
            // false flag among the 169 makes it false.
            model.HandStregth.IsFullPreflopRange = model.HandStregth.PreflopRange.All(x => x);
            return model;
        }

        #endregion

        #region Public Properties

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                var changed = isSelected != value;
                isSelected = value;

                // The event fires only on a false-to-true transition; deselecting, or assigning
                // true again, raises only PropertyChanged.
                if (changed && value)
                {
                    selected(this);
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public HandDetailsViewModel HandDetails
        {
            get { return handDetails; }
            set
            {
                handDetails = value;
                RaisePropertyChanged("HandDetails");
            }
        }

        public PreflopRangeDialogViewModel PreflopRange
        {
            get { return preflopRange; }
            set
            {
                preflopRange = value;
                RaisePropertyChanged("PreflopRange");
            }
        }

        public bool IsDefault
        {
            get { return isDefault;}
            set
            {
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        #endregion

        #region Private Methods

        private void OnHandChanged()
        {
            // For example, all 169 cells selected with changed hand details gives false, while
            // both at their defaults gives true.
            IsDefault = HandDetails.IsDefault && PreflopRange.IsFullPreflopRange;
        }

        #endregion

    }
}
