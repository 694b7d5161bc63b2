/*
 * Exposes a tournament info filter for editing. Buy-in, initial stack in big blinds, table size
 * and total players are RangeViewModel children, and bounty and room are plain properties.
 * SetModel copies a model into these, and GetModel writes them back into a model. Any later
 * change, from a child range through OnRangeChanged or from one of this object's own property
 * setters, builds a fresh model and passes it to FilterChanged subscribers and to the observer
 * given at construction. While SetModel runs, a flag suppresses these notifications.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class TournamentInfoFilterViewModel : ViewModelBase<TournamentInfoFilter>, IRangeChangedObserver
    {
        public event Action<TournamentInfoFilter> FilterChanged;

        private readonly ITournamentFilterChangedObserver m_tournamentFilterChangedObserver;

        public TournamentInfoFilterViewModel(TournamentInfoFilter model, ITournamentFilterChangedObserver observer, bool setModel, object parent)
            : base(model, setModel, parent)
        {
            m_tournamentFilterChangedObserver = observer;
            // Every property change on this object is routed into OnRangeChanged, so even a change
            // to IsTournamentInfoTableSizeFitlerVisibile notifies listeners.
            PropertyChanged += OnFilterPropertyChanged;
        }

        /// <summary>
        /// Unlike the other properties, its setter raises no change notification, so assigning it
        /// never triggers the filter notification.
        /// </summary>
        private List<Poker.Rooms?> m_availableRooms;

        public List<Poker.Rooms?> AvailableRooms
        {
            get { return m_availableRooms; }
            set
            {
                m_availableRooms = value;
            }
        }

        private bool m_isUpdatingData = false;

        /// <summary>
        /// Builds new range view models with this object as their observer, so later edits in any
        /// range reach OnRangeChanged. TableSize alone cannot extend to infinity on the right.
        /// </summary>
        public override void SetModel(TournamentInfoFilter model)
        {
            m_isUpdatingData = true;

            BuyIn = new RangeViewModel(model.BuyIn, this);
            InitialStacksizeInBb = new RangeViewModel(model.InitialStacksizeInBb, this);

            TableSize = new RangeViewModel(model.TableSize, this) { IsRightInfinityPossible = false };

            TotalPlayers = new RangeViewModel(model.TotalPlayers, this);
            HasBounty = model.HasBounty;

            Room = model.Room;

            m_isUpdatingData = false;
        }

        /// <summary>
        /// Writes into the given instance and returns that same instance rather than a copy. Each
        /// range supplies its part through its own GetModel.
        /// </summary>
        public override TournamentInfoFilter GetModel(TournamentInfoFilter model)
        {
            model.Room = Room;

            model.BuyIn = BuyIn.GetModel();

            model.InitialStacksizeInBb = InitialStacksizeInBb.GetModel();

            model.TableSize = TableSize.GetModel();

            model.TotalPlayers = TotalPlayers.GetModel();
            model.HasBounty = HasBounty;

            return model;
        }

        private bool m_isTourneyFilterVisibile;

        public bool IsTournamentInfoTableSizeFitlerVisibile
        {
            get { return m_isTourneyFilterVisibile; }
            set
            {
                m_isTourneyFilterVisibile = value;
                RaisePropertyChanged("IsTournamentInfoTableSizeFitlerVisibile");
            }
        }

        private RangeViewModel m_buyIn;

        public RangeViewModel BuyIn
        {
            get { return m_buyIn; }
            set
            {
                m_buyIn = value;
                RaisePropertyChanged("BuyIn");
            }
        }

        private RangeViewModel m_initialStacksizeInBb;

        public RangeViewModel InitialStacksizeInBb
        {
            get { return m_initialStacksizeInBb; }
            set
            {
                m_initialStacksizeInBb = value;
                RaisePropertyChanged("InitialStacksizeInBb");
            }
        }

        private bool m_hasBounty;

        public bool HasBounty
        {
            get { return m_hasBounty; }
            set
            {
                m_hasBounty = value;
                RaisePropertyChanged("HasBounty");
            }
        }

        private Poker.Rooms? m_room;

        public Poker.Rooms? Room
        {
            get { return m_room; }
            set
            {
                m_room = value;
                RaisePropertyChanged("Room");
            }
        }

        private RangeViewModel m_tableSize;

        public RangeViewModel TableSize
        {
            get { return m_tableSize; }
            set
            {
                m_tableSize = value;
                RaisePropertyChanged("TableSize");
            }
        }

        private RangeViewModel m_totalPlayers;

        public RangeViewModel TotalPlayers
        {
            get { return m_totalPlayers; }
            set
            {
                m_totalPlayers = value;
                RaisePropertyChanged("TotalPlayers");
            }
        }

        public void OnRangeChanged(Range range)
        {
            // The ranges built while a model loads report themselves; loading tells nobody.
            if (m_isUpdatingData)
                return;

            // The range argument is ignored and the whole filter is rebuilt from current state,
            // which is why OnFilterPropertyChanged can pass null.
            TournamentInfoFilter model = GetModel();

            FilterChanged?.Invoke(model);

            // Both listeners receive the same model instance, and either of them may be absent.
            m_tournamentFilterChangedObserver?.OnTournamentFilterChanged(model);
        }

        private void OnFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!m_isUpdatingData)
            {
                OnRangeChanged(null);
            }
        }
    }
}
