/*
 * Copies a table size and a seat number out of the model in SetModel and back in GetModel, raising
 * a change for each so that bound views follow.
 */
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the seat the user prefers at tables of one size.
    /// </summary>
    public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
    {
        private int _tableSize;
        private int _preferedSeat;

        public PreferedSeatOptionViewModel(PreferedSeatOption model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public int TableSize
        {
            get => _tableSize;
            set
            {
                _tableSize = value;
                RaisePropertyChanged(nameof(TableSize));
            }
        }

        public int PreferedSeat
        {
            get => _preferedSeat;
            set
            {
                _preferedSeat = value;
                RaisePropertyChanged(nameof(PreferedSeat));
            }
        }

        public override void SetModel(PreferedSeatOption model)
        {
            // Base values are set first, then the two numbers; neither is checked, so any int,
            // even 0 or a negative one, passes through.
            base.SetModel(model);
            TableSize = model.TableSize;
            PreferedSeat = model.PreferedSeat;
        }

        public override PreferedSeatOption GetModel(PreferedSeatOption model)
        {
            // Only these two values are written, with no base.GetModel call, and the same model
            // that was passed in is returned.
            model.TableSize = TableSize;
            model.PreferedSeat = PreferedSeat;
            return model;
        }
    }
}
