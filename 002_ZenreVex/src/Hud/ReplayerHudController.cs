/*
 * Drives a replayer window's HUD through a TableHudManager. When the view model's current hand
 * changes, the hand is rewound, start-of-hand HUD data is built, and the HUD is created or
 * updated. The HandStateChanged subscription then moves to the new hand view model. Each later
 * replay step except the final one rebuilds the hand up to its last action and refreshes the HUD.
 * The hand handlers all lock _lockObject and log their exceptions instead of throwing them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Layout;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>Used to implement StatsReplayerModel.HandChanged event</summary>
    public class ReplayerHudController : IDisposable
    {
        private ReplayerViewModel _replayerViewModel;
        public ReplayerViewModel ReplayerViewModel { get { return _replayerViewModel; } set { _replayerViewModel = value; } }

        private readonly IntPtr PokerWindowHandle;
        private readonly TableHudManager _tableHudManager;
        public IRegHelper IRegHelper;
        public IProfileForGametypeProvider ProfileForGametypeProvider;
        public IActionHitsStatRanges IActionHitsStatRanges;
        private readonly HudProfileProxyProvider _hudProfileProxyProvider;
        private readonly FilterCheckProxyProvider _filterCheckProxyProvider;
        private SessionAdvanced _session;

        private string Name;

        /// <summary>
        /// Public, so code outside the class can take the same lock. C# locks are reentrant, so the
        /// nested handler calls below re-acquire it on the same thread.
        /// </summary>
        public Object _lockObject = new Object();//for thread safe access to _currentReplayerHandViewModel and _tableHudManager
        public HudProfile HudProfile;
        public bool IsEditorsPreview;
        
        void OnStatsReplayerModelHandChanged(ReplayerHandViewModel handViewModel)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod(string.Format("OnReplayerHandChanged, .CurrentHandState.IsFirstState = {0}, .Hand.GameNumber = {1}", handViewModel.CurrentHandState.IsFirstState, handViewModel.Hand.GameNumber));
                try
                {
                    // A hand view model that is not at its first state is restarted, so the replay
                    // begins where the start-of-hand HUD data applies.
                    if(!handViewModel.CurrentHandState.IsFirstState)
                    {
                        handViewModel.Restart();
                    }

                    OnHandStarted(handViewModel.Hand, handViewModel.NicknameOnPrefferedSeat);

                    // The old hand view model is unsubscribed first. Otherwise its steps would
                    // reach OnHandStateChanged with a hand that is no longer current, which throws
                    // there and is logged.
                    if (_currentReplayerHandViewModel != null)
                        _currentReplayerHandViewModel.HandStateChanged -= _tableHudManager_CurrentHandStateChanged;
                    _currentReplayerHandViewModel = handViewModel;
                    handViewModel.HandStateChanged += _tableHudManager_CurrentHandStateChanged;
                }
                catch(Exception exception)
                {
                    LogSessions.Replayer.LogExceptionUnique("in ReplayerHudController.OnReplayingHandChanged", exception);
                }

                LogSessions.Replayer.LeaveMethod("OnReplayerHandChanged");
            }
        }

        /// <summary>
        /// Hand view model whose step events are handled; OnHandStateChanged only accepts this
        /// object's Hand.
        /// </summary>
        private ReplayerHandViewModel _currentReplayerHandViewModel;
        void _tableHudManager_CurrentHandStateChanged(ReplayerHandViewModel handViewModel, ReplayerHandState state)
        {
            lock (_lockObject)
            {
                // The final state of a hand leaves the HUD as it is.
                if (!state.IsFinalState)
                    OnHandStateChanged(handViewModel.Hand, state.LastActionInHand, state.Street, handViewModel.NicknameOnPrefferedSeat);
            }
        }

		public void OnHandStarted(Hand hand, string nicknameOnPrefferedSeat)
		{
			lock(_lockObject)
			{
				LogSessions.Replayer.EnterMethod($"ReplayerHudController.OnHandStarted, gameNumber = {hand.GameNumber}, nicknameOnPrefferedSeat={nicknameOnPrefferedSeat}");

				try
				{

					//hand may already be partial parsed, that's why we update it to be in initial state
					hand = HandHelper.GetHandInInitialStateProcessed(hand, null);

					// The processed hand is stamped with this controller's table name and window
					// handle and marked dynamic before HUD data is built from it.
					hand.TableName = Name;
					hand.TableHwnd = PokerWindowHandle;
					hand.IsDynamic = true;
					// The HUD's reference player is the one with the preferred-seat nickname, or
					// the hero when that nickname is null.
					HudData hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Replayer, hand.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), _session, HudProfile);

					if (hudData != null)
					{
						hudData.IsEditorsPreview = IsEditorsPreview;
						hudData.TableHudManager = _tableHudManager;

						// The first hand with data creates the HUD; every later hand only updates
						// it.
						if (!_tableHudManager.IsHudCreated)
							_tableHudManager.CreateHud(hudData);
						else
							_tableHudManager.UpdateHudForNewHand(hudData);

						_session.LogInt("hudData.HudProfile.DisplayFiltersProxies.Count", hudData.HudPopupProxy.DisplayFiltersProxies != null ? hudData.HudPopupProxy.DisplayFiltersProxies.Count : 0);
					}
					else
						_session.LogErrorUnqiue("HudData is null");
				}
				catch (Exception exception)
				{
					_session.LogExceptionUnique("ReplayerHudController.OnHandStarted", exception);
				}

				LogSessions.Replayer.LeaveMethod("ReplayerHudController.OnHandStarted");
			}
		}

		public void OnHandStateChanged(Hand hand, ActionInHand lastAction, Streets lastStreet, string nicknameOnPrefferedSeat = null)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod($"OnHandStateChanged, lastAction={lastAction}, lastStreet = {lastStreet}");

                try
                {
                    // A hand view model must be current, and the given hand must be its Hand.
                    // OnStatsReplayerModelHandChanged sets this up.
                    if (_currentReplayerHandViewModel == null) throw new InvalidOperationException("OnHandStateChanged called but _currentReplayerHandViewModel is null");
                    if (_currentReplayerHandViewModel.Hand != hand) throw new InvalidOperationException("OnHandStateChanged called before OnHandStarted called for the given hand");

                    Hand _hand;
                    // With no last action, the hand is rebuilt in its initial state. Otherwise it
                    // is cut at lastAction's position in the hand's full action list, on
                    // lastStreet. For example, if lastAction is the third action, index 2 is
                    // passed.
                    if (lastAction == null)
                        _hand = HandHelper.GetHandInInitialStateProcessed(hand, null);
                    else
                        _hand = HandHelper.GetPartialHandProcessed(hand, hand.GetAllActions().ToList().IndexOf(lastAction),
                            lastStreet, null);

                    _hand.TableName = Name;
                    _hand.TableHwnd = PokerWindowHandle;
                    _hand.IsDynamic = true;
                    // The player is looked up in the rebuilt hand, while the fallback nickname is
                    // the original hand's hero name.
                    HudData hudData = HudDataHelper.GetHudDataOnActionInHand(_hand, HandSources.Replayer, _hand.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), _session, HudProfile);
                    if (hudData != null)
                    {
                        hudData.IsEditorsPreview = IsEditorsPreview;
                        hudData.TableHudManager = _tableHudManager;
                    }
					_tableHudManager.UpdateHudForHand(hudData);
                }
                catch (Exception exception)
                {
                    _session.LogExceptionUnique("in ReplayerHudController.OnHandStateChanged", exception);
                }

                LogSessions.Replayer.LeaveMethod("OnHandStateChanged");
            }
        }

        public ReplayerHudController(IntPtr pokerWindowHandle, string tableName, HudProfileProxyProvider hudProfileProxyProvider, HudProfile hudProfile)
        {
            PokerWindowHandle = pokerWindowHandle;
            // HUD window handle of the layout stat panels window, handed to the manager; it may be
            // null.
            IntPtr? HUDHandle = LayoutStatPanelsWindow.ReplayerHUDHwnd;
            Name = tableName;
            _hudProfileProxyProvider = hudProfileProxyProvider;
            _session = LogSessions.Replayer;
            IRegHelper = null;
            ProfileForGametypeProvider = null;
            IActionHitsStatRanges = null;
            _filterCheckProxyProvider = new FilterCheckProxyProvider();
            HudProfile = hudProfile;
            _tableHudManager = new TableHudManager(pokerWindowHandle, TableHudType.Replayer, null, HUDHandle);
            // State changes reported by the manager go to the same handler as those from the hand
            // view model.
            _tableHudManager.CurrentHandStateChanged += _tableHudManager_CurrentHandStateChanged;
        }

        /// <summary>
        /// The HUD of the replayer window: it follows the view model's current hand, each new hand
        /// starting it anew and each replay step of the hand updating it.
        /// </summary>
        public ReplayerHudController(IntPtr pokerWindowHandle, ReplayerViewModel replayerViewModel)
            : this(pokerWindowHandle, "Replayer", Workflow.Get<HudProfileProxyProvider>(), null)
        {
            ReplayerViewModel = replayerViewModel;
            // The starting hand is only subscribed here. OnHandStarted runs only on a later
            // CurrentHandChanged. CurrentHand must not be null.
            _currentReplayerHandViewModel = replayerViewModel.CurrentHand;
            _currentReplayerHandViewModel.HandStateChanged += _tableHudManager_CurrentHandStateChanged;
            replayerViewModel.CurrentHandChanged += OnStatsReplayerModelHandChanged;
        }

        public void Dispose()
        {
            _tableHudManager?.Dispose();
        }
    }
}
