/*
 * Routes incoming hand data to one TableHudManager per table window handle and saves user moves of
 * HUD items. Dynamic messages, Party Poker dynamic hands and auto-imported hands each take
 * dictLock, get or create the table's manager through GetIncomeTableHudManager, and pass the
 * actual work to a thread-pool task. A shared set of game numbers means a game handled by one path
 * is not published or auto-imported again by another. OnTableClosed removes and disposes a table's
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using Rooms = ZenreVex.Poker.Rooms;

namespace ZenreVex.Hud
{
  public class HudManager
  {
    /// <summary>
    /// Keyed by table window handle; this class changes it only under dictLock.
    /// </summary>
    public Dictionary<IntPtr, TableHudManager> TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
    private readonly IFindTable findTable;
    /// <summary>
    /// Set once any dynamic message comes from Pacific side software; after that,
    /// OnHandAutoImported ignores Pacific hands.
    /// </summary>
    private bool isPacificExist;
    /// <summary>
    /// Holds the last accepted Party Poker message index, not a window handle; starts at 0.
    /// </summary>
    private int prevPartyTableHwnd;

    private readonly Object dictLock = new Object();

    public static bool IsPopupsDisabled;

    private IRegHelper regHelper;
    /// <summary>
    /// Game numbers already handled by any of the three entry points; checked and added under
    /// dictLock.
    /// </summary>
    private readonly HashSet<long> auxSetGameNumber;

    /// <summary>
    /// Auto-imported hands reach OnHandAutoImported on a background thread; moves of HUD items and
    /// menus made by the user are saved as deltas.
    /// </summary>
    public HudManager(IFindTable findTable)
    {
      this.findTable = findTable;
      auxSetGameNumber = new HashSet<long>();
      regHelper = RegHelperProvider.Current;

      EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, Microsoft.Practices.Prism.Events.ThreadOption.BackgroundThread, true);
      EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud, true);
      EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMovedInHud, true);
    }

    public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
    {
      LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
      try
      {
        if (msg == null)
          throw new ArgumentNullException(nameof(msg));
        // A zero handle can't key a table manager; like the null check, this exception is caught
        // below and only logged, so callers never see it.
        if (msg.TableHwnd == IntPtr.Zero)
          throw new ArgumentException("msg.TableHwnd can't be zero");

        lock (dictLock)
        {
          LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");
          var tableHudManager = GetIncomeTableHudManager(msg.TableHwnd, msg.Room);
          if (msg.SideSoftware.IsPacific())
            isPacificExist = true;
          // Only the first message of a game announces the new hand; later messages of the same
          // game skip this.
          if (!auxSetGameNumber.Contains(msg.GameNumber))
          {
            auxSetGameNumber.Add(msg.GameNumber);
            EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(msg.GameNumber,
              msg.Room, msg.TableHwnd, msg.SideSoftware));
          }

          tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
          // The task runs after the lock is released, so dictLock guards only the lookup and the
          // game-number bookkeeping, not HandleDynamicMsg itself.
          Task.Factory.StartNew(() =>
          {
            tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
            tableHudManager.HandleDynamicMsg(msg);
            tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
          });
        }
      }
      catch (Exception ex)
      {
        LogSessions.Hud.LogException($"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", ex);
      }
      LogSessions.Hud.LeaveMethod("HM.OnDynMsgRec");
    }

    /// <summary>
    /// Unlike the other entry points, exceptions here are not caught and reach the caller; the
    /// finally block only logs the exit.
    /// </summary>
    public void OnPartyPokerDynamicHandReceived(ParseAndProcess.Hand hand, int msgIndex)
    {
      LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");
      try
      {
        lock (dictLock)
        {
          LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");
          // Drops stale messages: if the last accepted index is 7, index 5 returns here, while 7
          // or 8 passes and becomes the new mark.
          if (msgIndex < prevPartyTableHwnd)
          {
            LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            return;
          }

          var tableHudManager = GetIncomeTableHudManager(hand.TableHwnd, hand.Room);

          if (!auxSetGameNumber.Contains(hand.GameNumber))
          {
            EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(hand.GameNumber,
              hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
            auxSetGameNumber.Add(hand.GameNumber);
          }
          tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
          Task.Factory.StartNew(() => tableHudManager.HandleDynamicHand(hand));
          prevPartyTableHwnd = msgIndex;
        }
      }
      finally
      {
        LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
      }
    }

    public void OnHandAutoImported(ParseAndProcess.Hand hand)
    {
      // While auto import isn't running, the hand is ignored entirely, including the game-number
      // bookkeeping.
      if (!AutoImportWorker.IsStarted)
        return;

      LogSessions.Hud.EnterMethod("HM.OnHandAI");
      try
      {
        if (hand.Room == Rooms.Pacific && isPacificExist)
        {
          LogSessions.Hud.LeaveMethod($"HM.OnHandAI #{hand.GameNumber}");
          return;
        }

        lock (dictLock)
        {
          LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");
          // Only hero hands outside Zoom whose game number hasn't been seen go to a table HUD.
          if (!auxSetGameNumber.Contains(hand.GameNumber) && hand.HasHero && !hand.IsZoom)
          {
            // A hand without a window handle is matched to an open table by findTable; a zero
            // result means no table was found.
            nint handHwnd = hand.TableHwnd == IntPtr.Zero ? findTable.FindTable(hand) : hand.TableHwnd;
            if (handHwnd != IntPtr.Zero)
            {
              hand.TableHwnd = handHwnd;
              var tableHudManager = GetIncomeTableHudManager(handHwnd, hand.Room);
              tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
              Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
            }
            else
              LogSessions.Hud.LogErrorUnqiue($"Can't find descriptor for table \"{hand.TableName}\"", null, Level.Warning);

            // Recorded even when no table was found, so the same game is not looked up again.
            auxSetGameNumber.Add(hand.GameNumber);
          }
        }
      }
      catch (Exception ex)
      {
        LogSessions.Hud.LogExceptionUnique($@"in HudManager.OnHandAutoImported", ex);
      }
      LogSessions.Hud.LeaveMethod("HM.OnHandAI");
    }

    /// <summary>
    /// Callers already hold dictLock; Monitor locks are reentrant, so this nested lock doesn't
    /// block. A manager is created on the first sight of a handle, with the room of that first
    /// message.
    /// </summary>
    private TableHudManager GetIncomeTableHudManager(IntPtr tableHwnd, Rooms room)
    {
      lock (dictLock)
      {
        if (!this.TableHudManagers.TryGetValue(tableHwnd, out TableHudManager thm))
          this.TableHudManagers.Add(tableHwnd, thm = new TableHudManager(tableHwnd, room, false));
        return thm;
      }
    }

    public void OnTableClosed(IntPtr tableHwnd)
    {
      lock (dictLock)
      {
        TableHudManager thm = this.TableHudManagers.GetValue(tableHwnd);
        if (thm != null)
        {
          // Disposal runs on the thread pool while the entry is removed at once, so a later
          // message for the same handle creates a fresh manager.
          Task.Run(() => thm.Dispose());
          this.TableHudManagers.Remove(tableHwnd);
        }
      }
    }

    private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs e)
    {
      // Adds the move's delta to the stored offset and writes the config straight away, once per
      // move; the menu handler below does the same.
      ConfigHudDeltas.I.ShiftDelta(e.StatPageItemViewLogical.HudDeltaParams, e.Delta);
      ConfigHudDeltas.I.Save();
    }
    private void OnHudMenuMovedInHud(HudMenuMovedEventArgs e)
    {
      ConfigHudDeltas.I.ShiftDelta(e.HudMenuLogical.HudDeltaParams, e.Delta);
      ConfigHudDeltas.I.Save();
    }
  }
}
