/*
 * Hand-strength tab of the filter editor: wraps the filter's hand-strength card in an expression
 * panel view model that shares this tab's undo/redo manager, and writes the panel's card back in
 * GetModel. A missing card in the model gives the panel a new empty card, and a null or empty card
 * from the panel is stored as a new card, so after GetModel the model's card is not null. Selected
 * fires only when the tab turns from unselected to selected, which FilterViewModel uses to track
 * the active tab.
 */
namespace ZenreVex.FilterEditor
{
    using System;

    using global::Common;

    using ZenreVex.Common;
    using ZenreVex.Common.UndoRedo.Zenmenia;
    using ZenreVex.Model;

    public class HandStrengthTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        public UndoRedoManager UndoRedoManager { get; set; }

        public event Action<HandStrengthTabViewModel> Selected;

        public HandStrengthTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null)
            : base(model, false, parent)
        {
            // The manager is set before SetModel, which hands it to the expression panel.
            this.UndoRedoManager = undoRedoManager;
            if (setModel)
                this.SetModel(model);
        }

        public override void SetModel(Filter model)
        {
            // HandStregth is the model's own member name; the same manager is used in both
            // branches, so panel edits land in this tab's history.
            this.ExpressionPanelPanel = model.HandStregth.Card != null
                                            ? new HandStrengthExpressionPanelViewModel(
                                                model.HandStregth.Card,
                                                this.UndoRedoManager,
                                                true,
                                                null)
                                            : new HandStrengthExpressionPanelViewModel(
                                                new HandStrengthCard(),
                                                this.UndoRedoManager,
                                                true,
                                                null);
        }

        public override Filter GetModel(Filter model)
        {
            var card = this.ExpressionPanelPanel.GetModel();

            // An empty card is swapped for a fresh one rather than stored as is.
            if (card == null || card.IsEmpty)
            {
                model.HandStregth.Card = new HandStrengthCard();
            }
            else
            {
                model.HandStregth.Card = card;
            }

            return model;
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return this.isSelected; }

            set
            {
                // Only a change to true counts: false to true raises Selected, true to true and
                // true to false do not, while PropertyChanged is raised on every set.
                var isNewlySelected = this.isSelected != value && value;
                this.isSelected = value;

                if (isNewlySelected)
                {
                    this.Selected(this);
                }

                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Delegates to the panel, so it reflects whatever card the panel currently holds.
        /// </summary>
        public bool IsDefault
        {
            get { return this.ExpressionPanelPanel.IsDefault; }
        }

        private HandStrengthExpressionPanelViewModel expressionPanelPanel;

        public HandStrengthExpressionPanelViewModel ExpressionPanelPanel
        {
            get { return this.expressionPanelPanel; }
            set
            {
                this.expressionPanelPanel = value;
                // The event carries the property name, so bindings to ExpressionPanelPanel are
                // notified by this setter.
                this.RaisePropertyChanged("ExpressionPanelPanel");
            }
        }
    }
}
