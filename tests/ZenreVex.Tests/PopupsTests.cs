/*
 * Checks the HUD popup helpers on values built in memory: colour ranges, stat value text, display
 * data equality, filter options and the preflop chart's cell numbering. It also checks two event
 * aggregators, one fed directly and one through Workflow.EventAggregator. Notes and marked hands
 * go through their providers to files and back, and each of those tests removes what it wrote in a
 * finally block. PopupsDatabaseTests joins the ImportTests collection and builds a small database
 * through HudDatabaseTests to read a preflop chart from it.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;

namespace ZenreVex.Tests
{
    public class PopupsTests
    {
        [Fact]
        public void ColorRanges_FirstRangeHoldingTheValueGivesTheColour_NoValueOrNoRangeGivesNone()
        {
            var ranges = new List<ColorRange>
            {
                new ColorRange { Color = "Red", Range = new Range(0, 20) },
                new ColorRange { Color = "Green", Range = new Range(10, 50) },
            };

            // 15 lies in both 0-20 and 10-50, and the first range in list order wins, giving Red.
            Assert.Equal("Red", ColorRangesHelper.GetColor(ranges, 15));
            Assert.Equal("Green", ColorRangesHelper.GetColor(ranges, 30));
            Assert.Null(ColorRangesHelper.GetColor(ranges, 70));
            Assert.Null(ColorRangesHelper.GetColor(ranges, null));
        }

        [Fact]
        public void StatValue_ShowsDashesWithoutOpportunities_OneDecimalUpToTen_And99ForAHundred()
        {
            // Zero opportunities give dashes and no numeric Value.
            Assert.Equal("--", StatValueHelper.GetStatValue(0, 0).ValueString);
            Assert.Null(StatValueHelper.GetStatValue(0, 0).Value);
            // 1 of 40 is 2.5%, under ten, so it shows one decimal. 1 of 3 is 33.3% and shows whole
            // as 33. 7 of 7 is 100% and shows as 99.
            Assert.Equal("2.5", StatValueHelper.GetStatValue(1, 40).ValueString);
            Assert.Equal("33", StatValueHelper.GetStatValue(1, 3).ValueString);
            Assert.Equal("99", StatValueHelper.GetStatValue(7, 7).ValueString);
        }

        [Fact]
        public void DynamicDisplayData_EqualStatesAreEqual_SoTheHudSkipsUnchangedPlayers()
        {
            // Each call makes a new object and a new HashSet, so equality must compare the sets'
            // contents. {1, 2} equals another {1, 2}, while {1, 3} and a folded copy differ.
            PlayerDynamicDisplayData Make(int filter) => new PlayerDynamicDisplayData
            {
                Player = new NicknameRoom { Nickname = "Vex", Room = default(Rooms) },
                CurrentStreet = Streets.Flop,
                IsFolded = false,
                PlayersLeftCount = 3,
                EffStackOnFirstActionInBB = 40,
                HitedDisplayFiltersIds = new HashSet<int> { 1, filter },
            };

            Assert.Equal(Make(2), Make(2));
            Assert.NotEqual(Make(2), Make(3));
            var folded = Make(2);
            folded.IsFolded = true;
            Assert.NotEqual(Make(2), folded);
        }

        [Fact]
        public void DisplayDataAggregator_DeliversAPlayersDataToThatPlayersSubscribersOnly()
        {
            var aggregator = new DisplayDataChangedEventAggregator();
            var vex = new NicknameRoom { Nickname = "Vex", Room = default(Rooms) };
            var other = new NicknameRoom { Nickname = "Other", Room = default(Rooms) };
            var received = new List<string>();
            aggregator.Subscribe(vex, x => received.Add("vex:" + x.Player.Nickname));
            aggregator.Subscribe(other, x => received.Add("other:" + x.Player.Nickname));

            // The list is read right after Publish without waiting, so delivery must happen before
            // Publish returns. Vex's handler fires and Other's does not.
            aggregator.Publish(new PlayerDynamicDisplayData { Player = vex });

            Assert.Equal(new[] { "vex:Vex" }, received);
        }

        [Fact]
        public void BadgeAggregator_PassesAnActivatedBadgeToTheSubscriberOfThatBadgeAndGameType()
        {
            var aggregator = new PlayerBadgeActivatedEventAggregator();
            var vex = new NicknameRoom { Nickname = "BadgeVex", Room = default(Rooms) };
            var gameType = new GameTypeOption();
            int hits = 0, otherBadgeHits = 0;
            // The aggregator takes the database event on the UI thread option, so delivery may be
            // posted to the test's synchronization context: wait for it.
            using var delivered = new System.Threading.ManualResetEventSlim();
            // Badges 7 and 8 are subscribed for the same player; the event for badge 7 must reach
            // only the first handler.
            aggregator.Subscribe(7, vex, null, () => { hits++; delivered.Set(); });
            aggregator.Subscribe(8, vex, null, () => otherBadgeHits++);

            // The event is published through the process-wide event rather than the aggregator, so
            // this checks the aggregator's own subscription to it.
            Workflow.EventAggregator.GetEvent<PlayerBadgeActivated>().Publish(new PlayersBadgeEventArgs(vex, 7, gameType));

            Assert.True(delivered.Wait(5000));
            // Keeps the aggregator reachable until delivery has been seen, since nothing else
            // refers to it after the subscriptions are made.
            System.GC.KeepAlive(aggregator);
            Assert.Equal(1, hits);
            Assert.Equal(0, otherBadgeHits);
        }

        [Fact]
        public void DynamicDisplayOptions_NeedAllOrAnyFiltersHit_AndRejectExcludedFilters()
        {
            // Filters 1 and 2 must be hit and 9 must not. Every street is on and every range is
            // ZeroToInf, so only the filter sets decide.
            var options = new DisplayOptions
            {
                FiltersToHit = new List<int> { 1, 2 },
                ExcludingFilters = new List<int> { 9 },
                ShowOnPreflop = true, ShowOnFlop = true, ShowOnTurn = true, ShowOnRiver = true,
                PlayersLeftRange = Range.ZeroToInf,
                EffStackOnFirstActionRange = Range.ZeroToInf,
                EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInf,
            };
            PlayerDynamicDisplayData Hit(params int[] ids) => new PlayerDynamicDisplayData
            {
                CurrentStreet = Streets.Flop, PlayersLeftCount = 3, HitedDisplayFiltersIds = new HashSet<int>(ids),
            };

            // By default both filters are needed: {1} fails, {1, 2} passes, and {1, 2, 9} fails
            // because 9 is among them.
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(options, Hit(1)));
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(options, Hit(1, 2)));
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(options, Hit(1, 2, 9)));
            // With OR, hitting either of the two is enough.
            options.IsIncludingFiltersOR = true;
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(options, Hit(1)));
            // Missing data fails options that exist, while having no options at all passes even
            // without data.
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(options, null));
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(null, null));
        }

        [Fact]
        public void PlayerNotes_AreSavedPerPlayerAndReadBack_AndTheSaveIsAnnouncedForTheStatistic()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zenrevex_notes_" + System.Guid.NewGuid().ToString("N"));
            // Slash, asterisk and colon cannot appear in a Windows file name, yet the notes must
            // still be saved for this player and read back.
            var player = new NicknameRoom { Nickname = "N/o*te:s", Room = default(Rooms) };
            NotesSavedEventArgs announced = null;
            var saved = Workflow.EventAggregator.GetEvent<NotesOnStatSaved>();
            // The event is shared by the whole process, so the handler keeps only announcements
            // for this test's player.
            System.Action<NotesSavedEventArgs> handler = x => { if (x.Player.Nickname == player.Nickname) announced = x; };
            saved.Subscribe(handler, true);
            try
            {
                var provider = new PlayerNotesProvider(dir);
                PlayerNotes notes = provider.GetNotes(player);
                Assert.Empty(notes.Notes);

                // This adds a general note under filter 0 and a note with XAML data under filter
                // 5; only 5 is expected among the filter ids with notes.
                notes.Notes.Add(new Note { FilterId = 0, NoteGroupName = "General" });
                notes.Notes.Add(new Note { FilterId = 5, Data = new NoteBoxData { DocumentsXaml = "<FlowDocument />" } });
                // The filter id 5 passed here is the one the announcement below must carry.
                provider.Save(notes, 5);

                // A new provider on the same folder shows that the notes come from disk rather
                // than from the first provider's memory.
                PlayerNotes read = new PlayerNotesProvider(dir).GetNotes(player);
                Assert.Equal(2, read.Notes.Count);
                Assert.Equal(new HashSet<int> { 5 }, read.GetFilterIdsWithNotes());
                Assert.Equal("<FlowDocument />", read.Notes[1].Data.DocumentsXaml);
                Assert.Equal(5, announced.FilterId);
                Assert.Empty(new PlayerNotesProvider(dir).GetNotes(new NicknameRoom { Nickname = "Other" }).Notes);
            }
            finally
            {
                // The handler is unsubscribed and the folder deleted even when an assertion fails.
                saved.Unsubscribe(handler);
                if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PreflopChart_CellsRunRowMajor_SuitedAboveTheDiagonal_WithTheirComboCounts()
        {
            // The chart has 169 cells, 13 per row from ace down to deuce, so index = row × 13 +
            // column. 14 is row 1, column 1, which is KK on the diagonal. 4 is row 0, column 4,
            // which is ATs above it. 40 is row 3 (J), column 1 (K), which is KJo below it.
            Assert.Equal("KK", 14.ToPreflopcellAbbr());
            Assert.Equal("ATs", 4.ToPreflopcellAbbr());
            Assert.Equal("KJo", 40.ToPreflopcellAbbr());
            // 66 is rank 8 in both row and column, giving 8 × 13 + 8 = 112. AhKh is suited and
            // falls on row 0, column 1. AhKd is offsuit and falls on row 1, column 0, cell 13.
            Assert.Equal(112, PreflopDiagramHelper.GetCellNmbFromAJs("66"));
            Assert.Equal(4, PreflopDiagramHelper.GetCellNmbFromAJs("ATs"));
            Assert.Equal(1, PreflopDiagramHelper.GetCellNmb("AhKh"));
            Assert.Equal(13, PreflopDiagramHelper.GetCellNmb("AhKd"));
            // Combos per cell: a pair such as AA has 6, a suited hand 4 and an offsuit hand 12.
            Assert.Equal(6, PreflopDiagramHelper.GetCellWeight(0));
            Assert.Equal(4, PreflopDiagramHelper.GetCellWeight(1));
            Assert.Equal(12, PreflopDiagramHelper.GetCellWeight(13));
        }


        [Fact]
        public void MarkedHands_AMarkedHandIsKeptAsAFileAndReadBack_UnmarkingRemovesIt()
        {
            // A $0.05/$0.10 hand in which Ann's raise makes everyone fold; the empty last item
            // gives the text a trailing newline.
            string hh = string.Join("\n",
                "PokerStars Hand #200000000077: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 07:00:00 ET",
                "Table 'Alpha II' 6-max Seat #2 is the button",
                "Seat 1: Ann ($10 in chips)", "Seat 2: Bob ($12.50 in chips)", "Seat 3: Cid ($9 in chips)", "Seat 4: Hero ($10 in chips)",
                "Cid: posts small blind $0.05", "Hero: posts big blind $0.10",
                "*** HOLE CARDS ***", "Dealt to Hero [Ah Kd]",
                "Ann: raises $0.20 to $0.30", "Bob: folds ", "Cid: folds ", "Hero: folds ",
                "Uncalled bet ($0.20) returned to Ann", "Ann collected $0.25 from pot",
                "*** SUMMARY ***", "Total pot $0.25 | Rake $0",
                "Seat 1: Ann collected ($0.25)", "");
            var hand = ZenreVex.ParseAndProcess.Hand.FromHandHistoryOrThrow(hh, null, new ZenreVex.DataView.RegHelper_EveryoneFish());
            var provider = new MarkedHandsProvider().Load();
            try
            {
                // Marking is stored, not just held in memory: a newly loaded provider also sees
                // the hand.
                provider.Mark(hand);
                Assert.True(provider.IsHandMarked(hand));
                Assert.True(new MarkedHandsProvider().Load().IsHandMarked(hand));

                // Unmarking clears the hand both in this provider and in a fresh load.
                provider.Unmark(hand);
                Assert.False(provider.IsHandMarked(hand));
                Assert.False(new MarkedHandsProvider().Load().IsHandMarked(hand));
            }
            finally
            {
                // The hand is unmarked again so a failing assertion does not leave it marked for
                // later runs.
                provider.Unmark(hand);
            }
        }
    }

    /// <summary>
    /// Being in the ImportTests collection means it never runs at the same time as those tests.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class PopupsDatabaseTests
    {
        /// <summary>
        /// The preflop chart of a filter's statistic holds each built hand in the cell of the
        /// player's cards, as a raise or a call as he played it: Ann's shown queens opening,
        /// Hero's ace-king calling her.
        /// </summary>
        [Fact]
        public void PreflopChart_HasEachBuiltHandInTheCellOfThePlayersCards()
        {
            // The test database lives for the length of the using block; one cash hand is imported
            // and built into it.
            using (new HudDatabaseTests.TestDatabase())
            {
                HudDatabaseTests.ImportAndBuild(HudDatabaseTests.Cash(200000000401));
                // Reads the player's PokerStars data from the database and takes the preflop chart
                // of the given filter's statistic in game type 1.
                PreflopDiagramDataProxy Chart(string player, Filter filter) => PsdCache.LoadFromDatabase(player.ToNicknameRoom(Rooms.PokerStars))
                    .GetGameTypeDataFull(1).GetStatData(filter.Id).GetPreflopDiagramData().GetDataProxy(false, 0, true, null);

                PreflopDiagramDataProxy ann = Chart("Ann", HudDatabaseTests.OpenRaise);
                // Key 28 is row 2, column 2, which is QQ, Ann's opening raise; she has no calls.
                Assert.Equal(new byte[] { 28 }, ann.RaiseHands.Keys);
                Assert.Empty(ann.CallHands);

                PreflopDiagramDataProxy hero = Chart("Hero", HudDatabaseTests.CallVsRaise);
                // Key 13 is AKo, Hero's call. That cell's hand list has one entry with false and
                // none with true.
                Assert.Equal(new byte[] { 13 }, hero.CallHands.Keys);
                Assert.Single(hero.GetHands(false, 13));
                Assert.Empty(hero.GetHands(true, 13));
            }
        }
    }
}
