/*
 * Edits a ReportFilter by splitting it into three child view models: hand data, tournament info
 * and a rebuys range. Each child reports its changes back here. SetModel builds or refreshes the
 * children from a model, and GetModel copies their values back into a ReportFilter. The three
 * change handlers forward a result to the outer observer. A flag set for the length of SetModel
 * keeps the handlers silent while the children are being built.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>, IReportHandDataFilterChangedObserver, ITournamentFilterChangedObserver, IRangeChangedObserver
    {
        /// <summary>
        /// May be null; each change handler checks it before notifying anyone.
        /// </summary>
        private readonly IReportFilterChangedObserver observer;

        /// <summary>
        /// True only while SetModel runs; the change handlers return early while it is set, so
        /// building the children sends no notifications outward.
        /// </summary>
        private bool initialized;

        private bool isTournamentInfoFilterVisible;
        private bool isReportHandDataFilterVisibble;

        private ReportHandDataFilterViewModel reportHandDataFilter;
        private TournamentInfoFilterViewModel tournamentInfoFilter;
        private RangeViewModel rebuysRange;

        /// <summary>
        /// The tournament part of the filter is shown for tournament reports only. The observer,
        /// if any, hears of every change made in the view.
        /// </summary>
        public ReportFilterViewModel(ReportFilter model, IReportFilterChangedObserver observer, bool isTourney)
            : base(model)
        {
            this.observer = observer;
            IsReportHandDataFilterVisibble = true;
            IsTournamentInfoFilterVisible = isTourney;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ReportFilter model)
        {
            initialized = true;

            // The hand data filter and rebuys range are always replaced with new instances, while
            // an existing tournament view model is reused and only given the new model; passing
            // this makes each child report its changes to the handlers below.
            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, this, true, null);
            if (TournamentInfoFilter != null)
            {
                TournamentInfoFilter.SetModel(model.TournamentInfoFilter);
            }
            else
            {
                TournamentInfoFilter = new TournamentInfoFilterViewModel(model.TournamentInfoFilter, this, true, null);
            }
            // The cast gives the null argument the UndoRedoManager type, so no undo manager is
            // attached; the rebuys range may not be open to infinity on the right.
            RebuysRange = new RangeViewModel(model.RebuysRange, this, (UndoRedoManager)null) { IsRightInfinityPossible = false };

            initialized = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ReportFilter GetModel(ReportFilter model)
        {
            // Writes the children's current values into the given instance and returns that same
            // instance; SetModel must have run first, since a null child would throw here.
            model.ReportHandDataFilter = ReportHandDataFilter.GetModel();
            model.TournamentInfoFilter = TournamentInfoFilter.GetModel();
            model.RebuysRange = RebuysRange.GetModel();

            return model;
        }

        /// <summary>
        /// Unlike the three child properties below, the two visibility setters raise no
        /// PropertyChanged.
        /// </summary>
        public bool IsTournamentInfoFilterVisible 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isTournamentInfoFilterVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            { 
                isTournamentInfoFilterVisible = value; 
            } 
        }

        public bool IsReportHandDataFilterVisibble
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isReportHandDataFilterVisibble;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isReportHandDataFilterVisibble = value;
            }
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return reportHandDataFilter; 
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                reportHandDataFilter = value;
                RaisePropertyChanged("ReportHandDataFilter");
            }
        }

        public TournamentInfoFilterViewModel TournamentInfoFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tournamentInfoFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                tournamentInfoFilter = value;
                RaisePropertyChanged("TournamentInfoFilter");
            }
        }

        public RangeViewModel RebuysRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return rebuysRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                rebuysRange = value;
                RaisePropertyChanged("RebuysRange");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReportHandDataFilterChanged(ReportHandDataFilter filter)
        {
            // Skips changes that the children raise while SetModel is still building them.
            if (initialized)
            {
                return;
            }

            if (observer != null)
            {
                // The filter argument is not used; the observer instead receives the result of the
                // parameterless GetModel.
                observer.OnReportFilterChanged(GetModel());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTournamentFilterChanged(TournamentInfoFilter filter)
        {
            if (initialized)
            {
                return;
            }

            if (observer != null)
            {
                // Same forwarding as for hand data changes: the tournament part that changed is
                // ignored in favour of GetModel.
                observer.OnReportFilterChanged(GetModel());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRangeChanged(Range range)
        {
            if (initialized)
            {
                return;
            }

            if (observer != null)
            {
                // A rebuys range edit reaches the observer the same way, as a ReportFilter from
                // GetModel rather than the bare range.
                observer.OnReportFilterChanged(GetModel());
            }
        }

    }
}
