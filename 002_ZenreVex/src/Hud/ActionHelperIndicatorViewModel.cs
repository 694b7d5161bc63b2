/*
 * Tracks, for one side software's room, whether the live action helper is feeding hands that the
 * auto-importer later sees. The constructor derives the room and labels from the side software and
 * subscribes both handlers on background threads. A live hand for the room sets IsActive and
 * records its game number. An imported hero hand for the room then either consumes that number or,
 * if it was never received live, clears IsActive. Both handlers run under one lock because they
 * share the number set and the flags.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.DataModel;

namespace ZenreVex.Hud
{
    public class ActionHelperIndicatorViewModel : ObservableObject
    {
        /// <summary>
        /// Set true by any live hand for this room; cleared only when an imported hand arrives that
        /// was never seen live.
        /// </summary>
        private bool isActive;
        private bool isHandsAutoImporting;

        /// <summary>
        /// Game numbers received live and not yet matched by an imported hand; it is read and
        /// changed only inside the _handLocker lock.
        /// </summary>
        public HashSet<long> ReceivedGameNumbers;
        private string programAbbreviation;
        private string programName;
        private Rooms room;
        private AutoImportWorker autoImportWorker;
        /// <summary>
        /// Serialises the two background event handlers so that the set and the flags change
        /// together.
        /// </summary>
        private object _handLocker;

        /// <summary>
        /// The indicator of one side software at its room; it starts inactive and follows the
        /// hands auto-imported and the live hands received.
        /// </summary>
        public ActionHelperIndicatorViewModel(SideSoftware sideSoftware, AutoImportWorker autoImportWorker)
        {
            _handLocker = new object();
            ReceivedGameNumbers = new HashSet<long>();
            this.autoImportWorker = autoImportWorker;
            room = sideSoftware.ToRoom();
            programAbbreviation = sideSoftware.ToAbbr();
            programName = sideSoftware.ToString();

            // The last argument keeps a strong reference in the Prism aggregator, so this object
            // stays subscribed for as long as the aggregator lives.
            global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, Microsoft.Practices.Prism.Events.ThreadOption.BackgroundThread, true);
            global::Common.Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicMessagesSequenceProcessed, Microsoft.Practices.Prism.Events.ThreadOption.BackgroundThread, true);
        }

        public bool IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isActive; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isActive = value;
                RaisePropertyChanged(nameof(IsActive));
            }
        }

        public bool IsHandsAutoImporting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isHandsAutoImporting; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isHandsAutoImporting = value;
                RaisePropertyChanged(nameof(IsHandsAutoImporting));
            }
        }

        public string ProgramAbbreviation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return programAbbreviation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { programAbbreviation = value; }
        }

        public string ProgramName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return programName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { programName = value; }
        }

        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return room; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { room = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnHandAutoImported(Hand hand)
        {
            lock (_handLocker)
            {
                // IsStarted is read from the type itself, not from the stored worker; hands from
                // other rooms or without a hero are ignored.
                if (AutoImportWorker.IsStarted && hand.Room == Room && hand.HasHero)
                {
                    IsHandsAutoImporting = true;

                    // Example: game 123 arrives live, so the set is {123}; importing 123 removes
                    // it and IsActive stays true; importing 456, never seen live, turns IsActive
                    // off.
                    if (ReceivedGameNumbers.Contains(hand.GameNumber))
                    {
                        ReceivedGameNumbers.Remove(hand.GameNumber);
                    }
                    else if(IsActive)
                    {
                        LogSessions.Main.LogMessage($"Turn off isActive for Room = {Room}");
                        IsActive = false;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock (_handLocker)
            {
                // A null message or one from another room changes nothing; HashSet would ignore a
                // duplicate number, so the Contains check only skips a no-op.
                if (msg != null && msg.Room == Room)
                {
                    IsActive = true;
                    if (!ReceivedGameNumbers.Contains(msg.GameNumber))
                    {
                        ReceivedGameNumbers.Add(msg.GameNumber);
                    }
                }
            }
        }
    }
}
