/*
 * Edits a Positions flag set through ten bool properties, one per seat, all backed by the single
 * positions field. Every change goes through Set(Positions), whether it comes from a check box,
 * SetModel, or the select-all and unselect-all commands. That method skips unchanged values and
 * otherwise raises one change covering every property.
 */
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a set of seat positions as one check box per seat. GetModel gives the flags of the
    /// checked seats (None when no seat is checked).
    /// </summary>
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        /// <summary>
        /// The only state; GetModel returns it as it stands and ignores the model passed in.
        /// </summary>
        private Positions positions;

        public PositionsDialogViewModel(Positions model)
            : base(model, true, null)
        {
            SelectAllCommand = new RelayCommand(() => Set(AllPositions));
            UnselectAllCommand = new RelayCommand(() => Set(Positions.None));
        }

        /// <summary>
        /// Exactly the ten seats that have properties here; SelectAllCommand sets this whole union
        /// at once.
        /// </summary>
        public const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
                                              Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        public override void SetModel(Positions model)
        {
            Set(model);
        }

        public override Positions GetModel(Positions model)
        {
            return positions;
        }

        public ICommand SelectAllCommand { get; }

        public ICommand UnselectAllCommand { get; }

        public bool UTG { get => Get(Positions.UTG); set => Set(Positions.UTG, value); }

        public bool UTG1 { get => Get(Positions.UTG1); set => Set(Positions.UTG1, value); }

        public bool UTG2 { get => Get(Positions.UTG2); set => Set(Positions.UTG2, value); }

        public bool MP { get => Get(Positions.MP); set => Set(Positions.MP, value); }

        public bool MP1 { get => Get(Positions.MP1); set => Set(Positions.MP1, value); }

        public bool MP2 { get => Get(Positions.MP2); set => Set(Positions.MP2, value); }

        public bool CO { get => Get(Positions.CO); set => Set(Positions.CO, value); }

        public bool BTN { get => Get(Positions.BTN); set => Set(Positions.BTN, value); }

        public bool SB { get => Get(Positions.SB); set => Set(Positions.SB, value); }

        public bool BB { get => Get(Positions.BB); set => Set(Positions.BB, value); }

        private bool Get(Positions position)
        {
            // True only when every bit of the given seat is set; e.g. with BTN|SB, Get(SB) gives
            // (BTN|SB)&SB == SB, so true.
            return (positions & position) == position;
        }

        private void Set(Positions position, bool value)
        {
            // Checking ORs the seat in and unchecking masks it out; e.g. unchecking SB from BTN|SB
            // leaves BTN.
            Set(value ? positions | position : positions & ~position);
        }

        /// <summary>
        /// Replaces all flags and notifies every seat, so bound check boxes follow.
        /// </summary>
        private void Set(Positions value)
        {
            // Avoids a needless refresh of all ten check boxes, e.g. select all when every seat is
            // already checked.
            if (positions == value)
                return;

            positions = value;
            // An empty property name tells WPF bindings that all properties changed.
            RaisePropertyChanged(string.Empty);
        }
    }
}
