using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The hand strength expression of a filter: cells with hand value and board conditions joined
    /// by operators, in the order of the card's items.
    /// </summary>
    public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>
    {
        private readonly UndoRedoManager undoRedoManager;

        private ObservableCollection<object> items;

        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null)
            : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// Operators are edited through their view models; cells are kept as their models.
        /// </summary>
        public override void SetModel(HandStrengthCard model)
        {
            Items = new ObservableCollection<object>(model.Items.Select(x => x is HandStrengthCardOperator
                ? (object)new HandStrengthCardOperatorViewModel((HandStrengthCardOperator)x, undoRedoManager, true, this)
                : x));
        }

        /// <summary>
        /// Builds a new card from the items, so the loaded card is not changed by the editor.
        /// </summary>
        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            var card = new HandStrengthCard();
            foreach (var item in Items)
            {
                var operatorViewModel = item as HandStrengthCardOperatorViewModel;
                card.Items.Add(operatorViewModel != null ? operatorViewModel.GetModel() : (ProtoObject)item);
            }

            return card;
        }

        public ObservableCollection<object> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        /// <summary>
        /// True while no cell sets a condition.
        /// </summary>
        public bool IsDefault => GetModel().IsEmpty;
    }
}
