/*
 * Drives the HUD overlay of one table window. Hands arrive in two ways: as live message sequences,
 * which HandleDynamicMsg turns into a Hand through a HandFromMessageManager kept per side
 * software, or as auto-imported hands. Under a shared lock each hand is filtered and turned into
 * HudData, which creates the HUD once and then rebuilds it per new game or updates it per action.
 * Creation first passes a stake check against trial or subscription license data, and out-of-stake
 * tables get no HUD. View work runs on the UI dispatcher and is waited on. The last HudData is
 * kept so that profile or game-type switches can rebuild the HUD.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using MaterialDalronexDesign;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Implements ISwitchProfileDialogObserver, so profile and game-type dialogs call back into
    /// OnProfileSwitched and OnGameTypeSwitched, which rebuild this table's HUD.
    /// </summary>
    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        public IntPtr TableHwnd { get; set; }
        public Rooms Room { get; set; }
        public FrameworkElement HudView;
        public Grid RootGrid;

        /// <summary>
        /// Guards hand handling, auto-import and disposal, so two hands cannot both see
        /// IsHudCreated false and create the HUD twice, and disposal cannot interleave with an
        /// update.
        /// </summary>
        private readonly object _defendFromDoubleInit = new object();
        /// <summary>
        /// IndexOnTable of the newest accepted dynamic message. It starts at 0, and any message
        /// with a lower index is dropped.
        /// </summary>
        private int _lastProcessedMessageIndex;
        /// <summary>
        /// Game number the HUD was last built or updated for. It is -1 before the first hand, so
        /// any first game number counts as new; a later hand with the same number only updates the
        /// existing view.
        /// </summary>
        private long _lastHandNumberForSingleActionUpdate = -1;

        private readonly IRegHelper _regHelper;
        private readonly TableDynamicHandsFlow _tableDynamicHandsFlow;
        /// <summary>
        /// Set when CreateHud refused the table on stakes.
        /// </summary>
        private bool _wasOutOfStakes;
        private HudViewLogical _logicalHud;
        private TableHudViewManager _tableHudViewManager;
        private bool _isDisposed;
        /// <summary>
        /// Most recent HudData passed to the view; UpdateHudFromAnotherPlace rebuilds from its
        /// hand, source and player.
        /// </summary>
        private HudData _lastHudData;

        public bool IsReplayer;
        public bool IsHudCreated;
        /// <summary>
        /// One message-to-hand converter per side software, created on first use by
        /// GetHandFromMessageProvider under a lock on this dictionary.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handMessagesManagers;
        public SessionAdvanced Log;

        /// <summary>
        /// One manager per table window; its log session is named after the table once a hand
        /// names it.
        /// </summary>
        public TableHudManager(IntPtr tableHwnd, Rooms room, bool isReplayer)
        {
            TableHwnd = tableHwnd;
            Room = room;
            IsReplayer = isReplayer;
            _regHelper = RegHelperProvider.Current;
            _tableDynamicHandsFlow = new TableDynamicHandsFlow();
            _handMessagesManagers = new Dictionary<SideSoftware, HandFromMessageManager>();
            // The session name tells replayer tables from room tables by window handle;
            // OnHandAutoImported and CreateHud later rename it to the table name.
            Log = LogSessions.GetSession(isReplayer ? $"Replayer {tableHwnd}" : $"{room} {tableHwnd}");
        }

        /// <summary>
        /// The window the HUD of this table is shown in, when it is known beforehand (the
        /// replayer's).
        /// </summary>
        public IntPtr? HudHwnd;

        /// <summary>
        /// A state of the hand on the table changed (raised for replayed hands).
        /// </summary>
        public event Action<Replayer.ReplayerHandViewModel, Replayer.ReplayerHandState> CurrentHandStateChanged;

        /// <summary>
        /// A HUD of the given kind; a replayer HUD needs no room.
        /// </summary>
        public TableHudManager(IntPtr tableHwnd, TableHudType tableHudType, Rooms? room, IntPtr? hudHwnd)
            : this(tableHwnd, room ?? default(Rooms), tableHudType == TableHudType.Replayer)
        {
            // A null room falls back to the enum's default value; the HUD window handle is only
            // stored here.
            HudHwnd = hudHwnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            // Checked again under the lock in HandleDynamicHand, since disposal can happen between
            // these two points.
            if (_isDisposed)
                return;

            Log.EnterMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString}");

            var stopwatch = Stopwatch.StartNew();
            Hand hand = null;

            try
            {
                // If Process throws after GetHand returned, hand stays set and is still passed on
                // below; only a failing GetHand leaves it null and drops the message.
                hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                hand.Process(_regHelper);
            }
            catch (Exception ex)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", ex);
            }

            if (hand != null)
            {
                HandleDynamicHand(hand);
            }
            else
            {
                Log.LogError("hand in null in THM.HandleDynamicMsg");
            }

            stopwatch.Stop();
            Log.LeaveMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString} {stopwatch.ElapsedMilliseconds}ms");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicHand(Hand hand)
        {
            try
            {
                // Everything that decides on and changes HUD state runs inside this lock,
                // including the dispatcher waits in CreateHud and the update methods.
                lock (_defendFromDoubleInit)
                {
                    Log.LogMessage($"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");

                    if (_isDisposed)
                        return;

                    if (hand.DynamicMessage == null)
                        throw new ArgumentException("hand.DynamicMessage is null");

                    // Messages are kept in IndexOnTable order, and an equal index passes. For
                    // example, with 7 last processed, index 6 is skipped while 7 and 8 go on.
                    if (hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                    {
                        Log.LogWarning(
                            $@"Skipping messagesSequence because older sequence has been already processed
msg.IndexOnTable={hand.DynamicMessage.IndexOnTable}
_lastProcessedMessageIndex={_lastProcessedMessageIndex}
{hand.DynamicMessage}");
                        return;
                    }

                    // Stored before the filters below, so a message that is filtered out still
                    // counts as processed.
                    _lastProcessedMessageIndex = hand.DynamicMessage.IndexOnTable;

                    if (hand.IsZoom)
                    {
                        //we skip Zoom folds if Zoom round is going on to avoid neewless flickering
                        if (hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                        {
                            return;
                        }
                    }
                    //we skip hero's folds if hero has folded already
                    //this could happen in zoom room if hero had fold with update auto press enabled
                    //and the Update button made a couple of clicks during hero's fold animation
                    if (_tableDynamicHandsFlow.СurrentGamenumber == hand.GameNumber && _tableDynamicHandsFlow.IsHerosFoldHappened)
                    {
                        return;
                    }

                    // Recorded in the flow before the hero-action and sit-out filters, so the flow
                    // also tracks hands that those filters keep off the HUD.
                    _tableDynamicHandsFlow.OnDynamicHandReceived(hand);

                    // With the hero-action option on, only hands where the hero acts next pass: at
                    // hand start the first player to act, otherwise the player after the last
                    // action.
                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction &&
                        !(hand.IsInInitialState
                            ? hand.FirstPlayerToAct == hand.HeroPlayerByConfig
                            : hand.LastAction?.NextPlayerToAct == hand.HeroPlayerByConfig))
                    {
                        return;
                    }

                    if (hand.HeroPlayerSitOuted != null)
                    {
                        return;
                    }

                    HudData hudData;
                    // First hand of a new game number: HUD data is built from the start state or
                    // the current action, and the HUD is then created or rebuilt. A later hand of
                    // the same game only updates in place.
                    if (hand.GameNumber != _lastHandNumberForSingleActionUpdate)
                    {
                        hudData = hand.IsInInitialState
                            ? HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log)
                            : HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log);

                        hudData.TableHudManager = this;
                        if (!IsHudCreated)
                        {
                            CreateHud(hudData);
                        }
                        else
                        {
                            UpdateHudForNewHand(hudData);
                        }

                        _lastHandNumberForSingleActionUpdate = hand.GameNumber;
                    }
                    else
                    {
                        hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic,
                            hand.HeroPlayer, Log);
                        // Null HUD data leaves the stored game number unchanged, so nothing on the
                        // view changes.
                        if (hudData != null)
                        {
                            hudData.TableHudManager = this;
                            UpdateHudForHand(hudData);
                            _lastHandNumberForSingleActionUpdate = hand.GameNumber;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogException($"in {nameof(TableHudManager)}.{nameof(HandleDynamicHand)}", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandAutoImported(Hand hand)
        {
            // Auto-imported hands always take the new-hand path, whatever their game number, and
            // do not touch the dynamic message index or the stored game number.
            Log.EnterMethod($"TableHudManager.{nameof(OnHandAutoImported)}");

            lock (_defendFromDoubleInit)
            {
                // Replayer sessions keep their own name.
                if (!string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
                {
                    if (Log.Name != hand.TableName)
                        Log.Name = hand.TableName;
                }

                Log.LogMessage($"Entered lock in {nameof(OnHandAutoImported)} hand#{hand.GameNumber}");

                if (_isDisposed)
                {
                    Log.LeaveMethod($"TableHudManager.{nameof(OnHandAutoImported)}");
                    return;
                }

                var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log);
                if (hudData == null)
                {
                    Log.LeaveMethod($"TableHudManager.{nameof(OnHandAutoImported)}");
                    return;
                }

                hudData.TableHudManager = this;
                if (!IsHudCreated)
                {
                    CreateHud(hudData);
                }
                else
                {
                    UpdateHudForNewHand(hudData);
                }
            }

            Log.LeaveMethod($"TableHudManager.{nameof(OnHandAutoImported)}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateHud(HudData hudData)
        {
            // Called under the lock from both hand paths; the log session takes the hand's table
            // name when it has one.
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
            {
                Log.Name = hudData.Hand.TableName;
            }

            Log.EnterMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");

            Log.IncCounter("CreateHud calls");

            // Replayer hands and an active trial skip the stake limits entirely.
            var isStakeOk = LicenseProvider.TrialInfoAnswer != null && LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive
                || hudData.HandSource == HandSources.Replayer;
            var hand = hudData.Hand;

            if (!isStakeOk)
            {
                // An active subscription whose end lies in the future supplies the limits;
                // otherwise the fixed limits in the else branch apply.
                var licenseInfoAnswer = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
                if (licenseInfoAnswer != null && licenseInfoAnswer.IsActive && licenseInfoAnswer.DateEnds > DateTime.Now)
                {
                    if (hand.IsTourney)
                    {
                        isStakeOk = hand.TournamentInfo.BuyIn * 100 <= licenseInfoAnswer.MaxBuyIn;
                    }
                    else
                    {
                        // Limit and no-limit cash games are checked against separate caps from the
                        // license.
                        isStakeOk = (hand.IsLimit && hand.BBAmount * 100 <= licenseInfoAnswer.LimCashMaxBb) ||
                            (!hand.IsLimit && hand.BBAmount * 100 <= licenseInfoAnswer.NlCashMaxBb);
                    }

                    if (!isStakeOk)
                    {
                        Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString)
                            ? hand.TableTitle
                            : global::Common.StringExtensions.GetStrokes(hand.HH).FirstOrDefault()));
                    }
                }
                else
                {
                    if (hand.IsTourney)
                    {
                        isStakeOk = hand.TournamentInfo.BuyIn * 100 <= 1300;
                    }
                    else
                    {
                        // A big blind of 0.5 gives 50, which is within the limit-game cap of 200
                        // but over the no-limit cap of 25.
                        isStakeOk = (hand.IsLimit && hand.BBAmount * 100 <= 200) ||
                            (!hand.IsLimit && hand.BBAmount * 100 <= 25);
                    }

                    if (!isStakeOk)
                    {
                        Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                    }
                }
            }

            // A refusal leaves IsHudCreated false, so every later hand of this table calls
            // CreateHud again and reruns the check.
            if (!isStakeOk)
            {
                _wasOutOfStakes = true;
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                return;
            }

            // If the window's client area cannot be read, IsHudCreated stays false and the next
            // hand tries again.
            var clientArea = GetHudClientArea(hudData);
            if (clientArea != null)
            {
                var hudAreaSize = GetHudAreaSize(clientArea.Value);
                // With scaling on, the logical HUD is given the base table size as its table size;
                // otherwise it is given the real client size.
                _logicalHud = new HudViewLogical(hudData, hudAreaSize,
                    ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : clientArea.Value.Size, this);
                _tableHudViewManager = new TableHudViewManager();
                _lastHudData = hudData;

                // View creation runs on the dispatcher, and Wait blocks this thread, still inside
                // the caller's lock, until the view is built.
                DispatcherHelper.Invoke(() =>
                    _tableHudViewManager.Create(_logicalHud, hudData, Log), DispatcherPriority.Normal)
                    .Wait();

                IsHudCreated = true;
            }

            Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForNewHand(HudData hudData)
        {
            // Rebuilds the logical HUD for the new data but keeps the existing view manager; no
            // stake check runs on this path.
            Log.IncCounter("UpdateHudForNewHand calls");

            if (!IsHudCreated)
            {
                return;
            }

            var clientArea = GetHudClientArea(hudData);
            if (clientArea != null)
            {
                var hudAreaSize = GetHudAreaSize(clientArea.Value);
                _logicalHud = new HudViewLogical(hudData, hudAreaSize,
                    ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : clientArea.Value.Size, this);
                _lastHudData = hudData;

                // CheckIfHudShouldBeClosed is handed to the view manager as a callback, evaluated
                // against this new HudData.
                DispatcherHelper.Invoke(() =>
                    _tableHudViewManager.OnNewHandReceived(_logicalHud, hudData,
                        () => CheckIfHudShouldBeClosed(hudData)),
                        DispatcherPriority.Normal)
                    .Wait();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");

            if (!IsHudCreated)
            {
                return;
            }

            // An action within the same game updates the logical HUD in place instead of
            // rebuilding it.
            _logicalHud.Update(hudData);
            _lastHudData = hudData;

            DispatcherHelper.Invoke(() => _tableHudViewManager.OnHandUpdate(() => CheckIfHudShouldBeClosed(hudData)), DispatcherPriority.Normal)
                .Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfHudShouldBeClosed(HudData hudData)
        {
            // True only when all of these hold: the hero-action option is off, the flow's latest
            // hand is a different game, the hand is dynamic, its last action is not the hero's
            // fold, and it is not from the replayer. For example, data for game 100 while the flow
            // already holds game 101 gives true.
            var mayBeClosed = !ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction
                && _tableDynamicHandsFlow.GetLastHand()?.GameNumber != hudData.Hand.GameNumber
                && hudData.Hand.IsDynamic && !hudData.Hand.IsLastActionHerosFold()
                && hudData.HandSource != HandSources.Replayer;

            return mayBeClosed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            // Locked separately from _defendFromDoubleInit because HandleDynamicMsg calls this
            // outside that lock.
            lock (_handMessagesManagers)
            {
                HandFromMessageManager handFromMessages;
                if (_handMessagesManagers.ContainsKey(sideSoftware))
                {
                    handFromMessages = _handMessagesManagers[sideSoftware];
                }
                else
                {
                    // Room-specific helpers come from factories keyed by Room. The manager is
                    // cached, so later messages from the same side software reuse it.
                    handFromMessages = new HandFromMessageManager(Room, sideSoftware, 
                        HeronameProviderFactory.GetHeronameProvider(Room),
                        TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), 
                        VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                    _handMessagesManagers.Add(sideSoftware, handFromMessages);
                }

                return handFromMessages;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size GetHudAreaSize(Rect rect)
        {
            if (ConfigHudGeneral.I.EnableHudScaling)
            {
                // The gap is added on both sides; with scaling off, a width of 800 and HudAreaGapX
                // of 10 gives 820.
                return new Size(HudScaleHelper.BaseTableSize.Width + 2 * ConfigHudGeneral.I.HudAreaGapX,
                    HudScaleHelper.BaseTableSize.Height + 2 * ConfigHudGeneral.I.HudAreaGapY);
            }

            return new Size(rect.Width + 2 * ConfigHudGeneral.I.HudAreaGapX,
                rect.Height + 2 * ConfigHudGeneral.I.HudAreaGapY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect? GetHudClientArea(HudData hudData)
        {
            // Returns null when the client area can't be read; the warning goes to a session named
            // after the table, not to this manager's Log.
            var clientArea = WinApiHelper.GetClientArea(hudData.TableHwnd);
            if (clientArea == null)
            {
                LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName")
                    .LogWarning("Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return null;
            }

            if (hudData.HandSource == HandSources.Replayer)
            {
                // Replayer windows are reduced by the shadow margin, and then ExtentTop(-30)
                // adjusts the top edge.
                clientArea = clientArea.Value.SubsctractMargin(MaterialWindow.ShadowMarginShift).ExtentTop(-30);
            }

            return clientArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect? GetTableClientArea()
        {
            // Same adjustment as GetHudClientArea, but it is chosen by IsReplayer instead of the
            // hand source, and nothing is logged.
            var clientArea = WinApiHelper.GetClientArea(TableHwnd);
            if (clientArea == null)
            {
                return null;
            }

            if (IsReplayer)
            {
                clientArea = clientArea.Value.SubsctractMargin(MaterialWindow.ShadowMarginShift).ExtentTop(-30);
            }

            return clientArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // Stores the chosen profile on the game type and saves the config before rebuilding
            // the HUD.
            gameType.HudProfileId = profileId;
            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();
            UpdateHudFromAnotherPlace(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // A game type not yet in the recent list is inserted at its front; one already present
            // keeps its place.
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
            {
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            }
            ConfigGameTypes.I.Save();

            UpdateHudFromAnotherPlace(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHudFromAnotherPlace(GameTypeOption gameType, int profileId)
        {
            // Rebuilds from the last shown hand, in the same state (start or mid-hand) and for the
            // same preferred-seat player.
            HudData newHudData = null;
            if (_lastHudData.IsInitialHandState)
            {
                newHudData = HudDataHelper.GetHudDataOnHandStart(_lastHudData.Hand, _lastHudData.HandSource,
                    _lastHudData.PlayerOnPrefferedSeat, Log);
            }
            else
            {
                newHudData = HudDataHelper.GetHudDataOnActionInHand(_lastHudData.Hand, _lastHudData.HandSource,
                    _lastHudData.PlayerOnPrefferedSeat, Log);
            }

            if (newHudData == null)
            {
                return;
            }
            // The new game type, the profile and its popup proxy are put in place of what
            // HudDataHelper derived for the hand.
            newHudData.GameTypeOption = gameType;
            newHudData.HudProfile = MultyEntityExtensions.GetEntity<HudProfile>(profileId);
            newHudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
            newHudData.TableHudManager = this;

            // Goes through the new-hand path so the logical HUD is rebuilt with the new profile.
            UpdateHudForNewHand(newHudData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Taking the lock waits for any hand being handled to finish; after that the hand
            // entry points return early on _isDisposed.
            lock (_defendFromDoubleInit)
            {
                _isDisposed = true;

                if (Log != null)
                    LogSessions.RemoveSession(Log);

                // View disposal goes through the dispatcher helper, and Wait runs only if
                // InvokeIfNotSTA returned a task.
                DispatcherHelper.InvokeIfNotSTA(() => _tableHudViewManager?.Dispose(), DispatcherPriority.Normal)?.Wait();
            }
        }

    }
}
