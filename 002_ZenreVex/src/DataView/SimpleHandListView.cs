/*
 * Builds a vertical list of hand views that fade in as they appear. Hands come from a collection
 * given to a constructor, added once the panel first raises Loaded, or from callers of
 * AddHandInvoke and InsertHandInvoke. Those two methods hand the work to DispatcherHelper at
 * Background priority and then call ShowQuickNoteMenu on the new view. InsertHand does the real
 * work. It can pick a hero name through the filter proxy, inserts the view, and inserts the hand's
 * database id into ShownHandsIds at the same index, so that list stays in step with Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandListView : VirtualizingStackPanel
    {
        public const int OpacityAnimationDurationMs = 150;
        /// <summary>
        /// Set only by the hands constructor and read once, in OnHandsLoaded.
        /// </summary>
        private readonly IEnumerable<ParseAndProcess.Hand> hands;
        private readonly FilterGroup filterGroup;
        /// <summary>
        /// Set only by the HandViewData constructor, where each item brings its own highlighted
        /// player and group.
        /// </summary>
        private readonly IEnumerable<HandViewData> handViewDatas;
        private readonly string heroname;
        private readonly IEnumerable<NoteGroup> noteGroupsForNotes;
        private readonly int filterId;
        /// <summary>
        /// ShownHandsIds[i] is the database id of Children[i], as long as every insertion goes
        /// through InsertHand.
        /// </summary>
        public List<int> ShownHandsIds;

        /// <summary>
        /// An empty list; hands come in through AddHand and InsertHand.
        /// </summary>
        public HandListView()
        {
            ShownHandsIds = new List<int>();
        }

        public HandListView(IEnumerable<ParseAndProcess.Hand> hands, string heroname, FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            ShownHandsIds = new List<int>();
            this.hands = hands;
            this.heroname = heroname;
            this.filterGroup = filterGroup;
            this.noteGroupsForNotes = noteGroupsForNotes;
            this.filterId = filterId;
            Loaded += OnHandsLoaded;
        }

        public HandListView(IEnumerable<HandViewData> handViewDatas,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            ShownHandsIds = new List<int>();
            this.handViewDatas = handViewDatas;
            this.noteGroupsForNotes = noteGroupsForNotes;
            this.filterId = filterId;
            Loaded += OnHandViewDatasLoaded;
        }

        private void OnHandsLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means a second Loaded, which WPF raises when the panel re-enters
            // the tree, does not add the same hands again.
            Loaded -= OnHandsLoaded;
            hands.ForEach(x => AddHandInvoke(x, heroname, filterGroup, noteGroupsForNotes, filterId));
        }

        private void OnHandViewDatasLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnHandViewDatasLoaded;
            handViewDatas.ForEach(x =>
                AddHandInvoke(x.Hand, x.HighlightedPlayer, x.Group, noteGroupsForNotes, filterId));
        }

        public DispatcherOperation AddHandInvoke(ParseAndProcess.Hand hand, string heroname, FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            // The quick note menu gets the heroname passed in here, not any name that InsertHand
            // finds through the filter proxy, because that change stays local to InsertHand.
            return DispatcherHelper.Invoke(() =>
                    AddHand(hand, heroname,
                        filterGroup, filterId)
                .ShowQuickNoteMenu(noteGroupsForNotes, heroname.ToNicknameRoom(hand.Room)), DispatcherPriority.Background);
        }

        public DispatcherOperation InsertHandInvoke(int index, ParseAndProcess.Hand hand, string heroname,
            FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            return DispatcherHelper.Invoke(() => InsertHand(index, hand, heroname,
                        filterGroup, filterId).ShowQuickNoteMenu(noteGroupsForNotes, heroname.ToNicknameRoom(hand.Room))
                , DispatcherPriority.Background);
        }

        public HandView AddHand(ParseAndProcess.Hand hand, string heroname, FilterGroup filterGroup, int filterId = 0)
        {
             // Appending is inserting at Children.Count, so ShownHandsIds also gets the id at the
             // end.
             return InsertHand(Children.Count, hand, heroname, filterGroup, filterId);
        }

        public HandView InsertHand(int index, ParseAndProcess.Hand hand, string heroname, FilterGroup filterGroup,
            int filterId = 0)
        {
            // A name is looked up only when none was given and filterId is nonzero. The first name
            // that CheckCases returns becomes the hero. With no proxy or no matches, heroname
            // stays null.
            if (heroname == null && filterId != 0)
            {
                var proxy = Workflow.Get<FilterCheckProxyProvider>().GetProxy(filterId);
                if (proxy != null)
                {
                    var foundHeroNames = new HandAnalyzer(hand).CheckCases(proxy);
                    heroname = foundHeroNames?.FirstOrDefault();
                }
            }

            // Starts fully transparent; the Loaded handler below fades it to opacity 1 over 150
            // ms.
            HandView handView = new HandView(hand, heroname, filterGroup)
            {
                Opacity = 0
            };
            Children.Insert(index, handView);

            // Count includes the view just inserted, so only a view added to an empty list gets no
            // separator.
            if (Children.Count > 1) handView.ShowSeparator();
            handView.Loaded += (s, e) =>
                handView.AnimateOpacity(1.0, OpacityAnimationDurationMs);

            // The id goes in at the same index as the view, so an out-of-range index fails on
            // Children.Insert before this list changes.
            ShownHandsIds.Insert(index, hand.IdInDatabase);

            return handView;
        }
    }

    public class HandNotedEventArgs
    {
        public Guid TagGuid;
        public int NoteGroupId;
        public string NoteText;
    }
}
