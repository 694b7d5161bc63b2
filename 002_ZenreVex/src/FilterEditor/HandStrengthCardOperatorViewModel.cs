/*
 * Holds one hand-strength operator choice for the filter editor. SetModel copies the operator in
 * from a HandStrengthCardOperator, and GetModel writes it back out. Every enum value is offered as
 * a choice. Each property setter raises a change notification by property name so that bound views
 * refresh.
 */
using System.Collections.Generic;
using ZenreVex.Model;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable
    {
        readonly UndoRedoManager undoRedoManager;

        HandStrengthOperators selectedOperator;

        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null)
            : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            // Lists every value of the enum in declaration order and is built per instance.
            AvailableOperators = new List<HandStrengthOperators>((HandStrengthOperators[])System.Enum.GetValues(typeof(HandStrengthOperators)));
            // When setModel is false, SelectedOperator keeps the enum's default until SetModel is
            // called; otherwise model must be non-null because SetModel reads model.Operator.
            if (setModel)
                SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(HandStrengthCardOperator model)
        {
            SelectedOperator = model.Operator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            // Writes into the caller's model and returns that same instance, not a copy.
            model.Operator = SelectedOperator;
            return model;
        }

        List<HandStrengthOperators> availableOperators;

        bool isSelected;

        public HandStrengthOperators SelectedOperator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedOperator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedOperator = value; RaisePropertyChanged("SelectedOperator"); }
        }

        public List<HandStrengthOperators> AvailableOperators
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return availableOperators; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableOperators = value; RaisePropertyChanged("AvailableOperators"); }
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
