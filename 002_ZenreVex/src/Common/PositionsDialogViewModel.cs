using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a set of positions as one check box per seat; GetModel joins the checked seats into
    /// one Positions value (none checked gives Positions.None). Each change raises PropertyChanged
    /// with the seat's name.
    /// </summary>
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        private Positions positions;

        public PositionsDialogViewModel(Positions model) : base(model)
        {
        }

        public override void SetModel(Positions model)
        {
            Model = model;
            positions = model;
        }

        public override Positions GetModel(Positions model)
        {
            return positions;
        }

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

        private bool Get(Positions seat)
        {
            return (positions & seat) == seat;
        }

        private void Set(Positions seat, bool value)
        {
            var changed = value ? positions | seat : positions & ~seat;
            if (changed == positions)
                return;
            positions = changed;
            RaisePropertyChanged(seat.ToString());
        }
    }
}
