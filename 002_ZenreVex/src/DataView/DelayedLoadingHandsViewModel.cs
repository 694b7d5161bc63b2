/*
 * Pages through a fixed list of hand ids, loading each hand from the database on a background task
 * and appending it to an observable collection for display. The first batch of 30 is requested
 * when the view reports it has loaded, and each later batch of 10 when the user scrolls near the
 * bottom. All loads share LastLoadedHandIndex, which moves forward one id per attempt. The
 * m_LoadHands flag lets the first batch run once, and m_LoadingHand keeps batches from running at
 * the same time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class DelayedLoadingHandsViewModel : ObservableObject, IVerticalScrollingObserver, ILoadedObserver
    {
        #region Variables

        /// <summary>
        /// The ids to load, in display order, as passed to the constructor.
        /// </summary>
        private readonly List<Int32> m_HandsIds;
        private readonly IPlayersProvider m_PlayersProvider;
        private ObservableCollection<HandInTabsData> m_Hands;
        /// <summary>
        /// Index into m_HandsIds of the last id tried; -1 means none yet, and it moves on even when
        /// that hand fails to load.
        /// </summary>
        public Int32 LastLoadedHandIndex;
        private bool m_LoadingHand;
        /// <summary>
        /// Set on the first call of LoadFirstHands, so later calls return at once.
        /// </summary>
        private bool m_LoadHands;

        #endregion

        #region Properties

        public ObservableCollection<HandInTabsData> Hands
        {
            get
            {
                return m_Hands;
            }
            set
            {
                m_Hands = value;
                RaisePropertyChanged("Hands");
            }
        }

        #endregion

        public DelayedLoadingHandsViewModel(List<Int32> handsIds, IPlayersProvider players)
        {
            LastLoadedHandIndex = -1;
            m_HandsIds = handsIds;
            m_PlayersProvider = players;

            Hands = new DelayedLoadingHandsCollection(handsIds, players);
        }

        #region Methods

        public async void LoadFirstHands()
        {
            if (m_LoadHands)
                return;

            m_LoadHands = true;
            // Scrolling to the bottom meanwhile starts no second batch on the same index.
            m_LoadingHand = true;

            // The first batch is added only if the collection starts out empty.
            if (Hands.Count == 0)
                for (Int32 i = 0; i < 30; i++)
                    try
                    {
                        HandInTabsData hand = await GetNextHandAsync();

                        if (hand != null)
                            Hands.Add(hand);
                    }
                    catch (HandProcessingException)
                    { }
                    catch (HandParsingException)
                    { }

            m_LoadingHand = false;
        }

        public async Task<HandInTabsData> GetNextHandAsync()
        {
            // _loadNextHand runs on a thread-pool thread. The await comes back on the captured
            // context, so the callers' Hands.Add calls run on the caller's thread.
            if (await Task<HandInTabsData>.Factory.StartNew(_loadNextHand) is HandInTabsData hand)
                return hand;
            else
                return null;
        }

        private HandInTabsData _loadNextHand()
        {
            // With 3 ids and LastLoadedHandIndex at 2, 2 + 1 >= 3 gives null, so every later call
            // is a quiet no-op.
            if (LastLoadedHandIndex + 1 >= m_HandsIds.Count)
                return null;
            else
                try
                {
                    Hand hand = HandsFromDatabaseProvider.GetHand(m_HandsIds[++LastLoadedHandIndex]);

                    if (hand == null)
                        return null;
                    else
                    {
                        // The hero is the first configured player in the same room who sat in this
                        // hand, and their nickname is passed on with the hand.
                        NicknameRoom hero = m_PlayersProvider.GetPlayers().FirstOrDefault(x => hand.Room == x.Room && hand.GetPlayer(x.Nickname) != null);

                        return new HandInTabsData(hand, hero.Nickname);
                    }
                }
                catch (Exception e)
                {
                    // Any exception is logged as a warning and gives null, so that id is skipped
                    // and the next call moves on to the next id.
                    LogSessions.Main.LogExceptionUnique("in DelayedLoadingHandsViewModel.GetNextHand", e, null, Level.Warning);
                    return null;
                }
        }

        #endregion

        public async void OnVerticalScroll(Double extentheight, Double verticalOffset, Double viewportHeight)
        {
            // Fires within 10 units of the bottom. m_LoadingHand keeps repeated scroll events, and
            // the first batch, from overlapping batches that would share LastLoadedHandIndex.
            if (viewportHeight + verticalOffset >= extentheight - 10 && !m_LoadingHand)
            {
                m_LoadingHand = true;

                for (Int32 i = 0; i < 10; i++)
                    try
                    {
                        HandInTabsData hand = await GetNextHandAsync();

                        if (hand != null)
                            Hands.Add(hand);
                    }
                    catch (HandProcessingException)
                    { }
                    catch (HandParsingException)
                    { }

                m_LoadingHand = false;
            }
        }


        public void OnLoaded()
        {
            // Starts without awaiting, because LoadFirstHands is async void.
            LoadFirstHands();
        }
    }
}
