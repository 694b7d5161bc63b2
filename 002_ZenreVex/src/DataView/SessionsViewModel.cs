/*
 * Generic base for session lists. Load calls the subclass's GetSessions on a background task and
 * then publishes the collection, a ListCollectionView over it, the first session as selection and
 * the summary. IsLoading, IsLoaded and IsEmpty report progress; WaitWhileLoading lets another
 * thread block until a load ends. Selection changes reach subclasses through
 * OnSelectedSessionChanged. LockObject is shared with subclasses so that building the list and
 * changing it do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public abstract class SessionsViewModel<TViewModel, TSummary> : ObservableObject, ISessionsViewModel
    {
        /// <summary>
        /// Shared lock that subclasses take around reads and writes of session data.
        /// </summary>
        protected object LockObject;

        protected SessionsViewModel()
        {
            LockObject = new object();
        }

        #region Properties

        private ObservableCollection<TViewModel> mSessions;

        public ObservableCollection<TViewModel> Sessions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mSessions;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mSessions = value;
                RaisePropertyChanged(nameof(Sessions));
            }
        }

        private ListCollectionView mSessionsView;
        
        public ListCollectionView SessionsView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mSessionsView;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mSessionsView = value;
                RaisePropertyChanged(nameof(SessionsView));
            }
        }

        private TViewModel mSelectedSession;

        public TViewModel SelectedSession
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mSelectedSession;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compared before assigning, so PropertyChanged is always raised but the hook runs
                // only for a different session.
                bool changed = !Equals(mSelectedSession, value);
                mSelectedSession = value;

                RaisePropertyChanged(nameof(SelectedSession));
                if (changed)
                {
                    OnSelectedSessionChanged(value);
                }
            }
        }

        private bool mIsEmpty;

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mIsEmpty;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mIsEmpty = value;
                RaisePropertyChanged(nameof(IsEmpty));
            }
        }

        private bool mIsLoading;

        public bool IsLoading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mIsLoading;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mIsLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        private bool mIsLoaded;

        public bool IsLoaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mIsLoaded;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mIsLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        private TSummary mSummary;

        public TSummary Summary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mSummary;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mSummary = value;
                RaisePropertyChanged(nameof(Summary));
            }
        }

        private PlayersStatisticsData mPsd;

        /// <summary>
        /// Raises no change notification; it must be set before Load is called to take effect.
        /// </summary>
        public PlayersStatisticsData Psd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mPsd;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => mPsd = value;
        }

        private ReportDateRange mRange;

        /// <summary>
        /// Raises no change notification; subclasses read it to filter sessions and imported hands.
        /// </summary>
        public ReportDateRange ReportDateRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mRange;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => mRange = value;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WaitWhileLoading()
        {
            // Polls every 30 ms, blocking the calling thread until IsLoading is cleared by Load.
            while (IsLoading)
            {
                System.Threading.Thread.Sleep(30);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Load()
        {
            // With no Psd the view is empty and Load returns before touching IsLoading or
            // IsLoaded.
            IsEmpty = Psd == null;
            if (IsEmpty)
            {
                return;
            }

            IsLoading = true;
            IsLoaded = false;
            TSummary summary = default(TSummary);
            try
            {
                // GetSessions runs on the thread pool; summary is filled through the captured
                // variable by its out parameter.
                ObservableCollection<TViewModel> sessionList = await Task.Factory.StartNew(() =>
                {
                    // Psd is read again inside the task, since it can be cleared after the check
                    // above.
                    if (Psd == null)
                    {
                        return null;
                    }
                    return GetSessions(Psd, out summary).ToObservableCollection();
                });
                // A null list means Psd was cleared meanwhile, so the previous sessions stay in
                // place.
                if (sessionList != null)
                {
                    if (sessionList.Count == 0)
                    {
                        IsEmpty = true;
                    }

                    Sessions = sessionList;
                    SessionsView = new ListCollectionView(Sessions);
                    // Assigning the first session calls OnSelectedSessionChanged for it, or clears
                    // the selection if the list is empty.
                    SelectedSession = Sessions.FirstOrDefault();
                    Summary = summary;
                }
            }
            finally
            {
                // IsLoading is cleared even when GetSessions throws, releasing WaitWhileLoading
                // callers; IsLoaded becomes true only on success.
                IsLoading = false;
            }
            IsLoaded = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSelectedSessionChanged(TViewModel value) { }

        /// <summary>
        /// Runs off the UI thread; it returns the sessions to show and outputs the summary for
        /// them.
        /// </summary>
        protected abstract IEnumerable<TViewModel> GetSessions(PlayersStatisticsData psd, out TSummary summary);
    }
}
