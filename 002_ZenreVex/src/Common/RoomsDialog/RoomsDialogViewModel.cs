using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// Chooses a set of rooms: one check box per room of RoomsHelper.AllRooms, checked when the
    /// room is in the given list. WasSelectionChanged tells whether the user changed any of them;
    /// GetModel gives the checked rooms in the order of AllRooms.
    /// </summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        public RoomsDialogViewModel(List<Rooms> model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public ObservableCollection<RoomItem> Rooms { get; private set; } = new ObservableCollection<RoomItem>();

        public bool WasSelectionChanged { get; private set; }

        public override void SetModel(List<Rooms> model)
        {
            Model = model;
            var selected = new HashSet<Rooms>(model ?? new List<Rooms>());
            Rooms = new ObservableCollection<RoomItem>(RoomsHelper.AllRooms.Select(room => new RoomItem(this, room, selected.Contains(room))));
            WasSelectionChanged = false;
            RaisePropertyChanged(nameof(Rooms));
        }

        public override List<Rooms> GetModel(List<Rooms> model)
        {
            return Rooms.Where(x => x.IsSelected).Select(x => x.Room).ToList();
        }

        private void OnItemChanged()
        {
            WasSelectionChanged = true;
            RaisePropertyChanged(nameof(WasSelectionChanged));
        }

        /// <summary>
        /// One room and whether it is chosen.
        /// </summary>
        public class RoomItem : ObservableObject
        {
            private readonly RoomsDialogViewModel owner;
            private bool isSelected;

            public RoomItem(RoomsDialogViewModel owner, Rooms room, bool isSelected)
            {
                this.owner = owner;
                Room = room;
                this.isSelected = isSelected;
            }

            public Rooms Room { get; }

            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    if (isSelected == value)
                        return;
                    isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                    owner.OnItemChanged();
                }
            }
        }
    }
}
