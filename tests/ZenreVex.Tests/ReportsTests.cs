/*
 * Tests the non-WPF reporting logic: hands grouped into report rows, the report filter, the report
 * date range, the win graph's running totals and, against a real database, the reports window,
 * sessions and player dialog. ReportsTests builds ReportHandData values in memory and checks the
 * policies, filters and GetPoints directly. ReportsDatabaseTests writes PokerStars hand histories
 * to a temp folder, imports them into a fresh PostgreSQL database, builds statistics and then
 * drives the view models. Report pages update off the calling thread, so every check first waits
 * on IsUpdated, IsUpdating or IsLoading with a 30-second limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.DataView.Reports.Policies;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The non-WPF part of the reports: grouping hands into report rows, the report filter and the
    /// date range of a report.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// Makes a hand with the table size used both as TableSize and as InitialPlayersCount, so
        /// callers set one number for both. The defaults of a 50 big blind and a 5000 stack give
        /// 100 bb.
        /// </summary>
        private static ReportHandData Hand(Positions position, int tableSize, int bb = 50, int stack = 5000, bool wentToSd = false)
        {
            // Date is set to now. Tests that depend on time or order overwrite it afterwards.
            var data = new ReportHandData { BBAmount = bb, InitialStackSize = stack, Date = DateTime.Now };
            data.Position = position;
            data.TableSize = tableSize;
            data.InitialPlayersCount = tableSize;
            data.WentToSd = wentToSd;
            return data;
        }

        [Fact]
        public void PoliciesGroupHandsIntoRows()
        {
            var hands = new List<ReportHandData>
            {
                Hand(Positions.MP1, 6), Hand(Positions.MP2, 6), Hand(Positions.UTG1, 9),
                Hand(Positions.MP1, 9), Hand(Positions.BTN, 9), Hand(Positions.UTG, 6)
            };

            // Six-max MP1 and full-ring early seats count as UTG; the middle seats merge into MP.
            var positions = new PositionsReportPolicy();
            // Each hand goes to the row its policy returns. UTG gets MP1 and UTG at six-max plus
            // UTG1 at full ring, which is 3. MP gets MP2 at six-max and MP1 at full ring, which is
            // 2. BTN stays alone.
            var rows = hands.GroupBy(positions.GetGroup).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(3, rows[Positions.UTG]);
            Assert.Equal(2, rows[Positions.MP]);
            Assert.Equal(1, rows[Positions.BTN]);
            // The full-ring policy keeps MP1 as its own row instead of merging it into MP.
            Assert.Equal(Positions.MP1, new PositionsFullRingReportPolicy().GetGroup(Hand(Positions.MP1, 9)));

            // Stacks are bucketed in big blinds: 5000 at 50 is 100 bb, 12000 at 10 is 1200 bb.
            var stacks = new StackSizesReportPolicy(StackSizesReportPolicy.CashReportStacksizes);
            // 5000 / 50 = 100 bb, which falls in the 80–120 bucket.
            Assert.Equal(new Range(80, 120), stacks.GetGroup(Hand(Positions.BB, 6)));
            // 12000 / 10 = 1200 bb, which is above every finite bucket and lands in the open-ended
            // one from 300.
            Assert.Equal(new Range(300, double.PositiveInfinity), stacks.GetGroup(Hand(Positions.BB, 6, bb: 10, stack: 12000)));
        }

        [Fact]
        public void ReportFilterHitsOnlyMatchingHands()
        {
            // A new filter restricts nothing and survives the protobuf copy the config makes.
            var filter = new ReportFilter();
            Assert.True(filter.HitsAllHands());
            Assert.True(filter.ReportHandDataFilter.Hits(Hand(Positions.CO, 9)));
            // Equality is by value, since a protobuf round trip of an empty filter still compares
            // equal to the original.
            Assert.True(filter.Equals(filter.CloneByProto()));

            var handFilter = filter.ReportHandDataFilter;
            // Three conditions are set together: a table size of exactly 6, went to showdown, and
            // an R preflop action row. A hand must match all three to hit.
            handFilter.TableSize = new Range(6, 6);
            handFilter.WentToShowdown = true;
            handFilter.ActionFilter.PreflopActionRows.Add(PreflopActionRows.R);
            // One non-default condition is enough for the filter to stop hitting every hand and to
            // differ from a fresh filter.
            Assert.False(filter.HitsAllHands());
            Assert.False(filter.Equals(new ReportFilter()));

            var hit = Hand(Positions.CO, 6, wentToSd: true);
            hit.PreflopActionRow = PreflopActionRows.R;
            // A six-max hand that went to showdown with preflop row R meets every condition.
            Assert.True(handFilter.Hits(hit));

            // Only the preflop row changes from the hit. The next two checks break the table size
            // and the showdown flag in turn.
            var otherRow = hit;
            otherRow.PreflopActionRow = PreflopActionRows.None;
            Assert.False(handFilter.Hits(otherRow));
            Assert.False(handFilter.Hits(Hand(Positions.CO, 9, wentToSd: true)));
            Assert.False(handFilter.Hits(Hand(Positions.CO, 6, wentToSd: false)));

            // Tournaments: a set buy-in range keeps out dearer ones and those of unknown buy-in.
            var trny = new TournamentInfoFilter { BuyIn = new Range(0, 10) };
            // A buy-in of 5 lies in 0–10 and 50 lies above it. A TournamentInfo with no buy-in set
            // is expected to miss as well.
            Assert.True(trny.Hits(new TournamentInfo { BuyIn = 5, TableSize = 9 }));
            Assert.False(trny.Hits(new TournamentInfo { BuyIn = 50, TableSize = 9 }));
            Assert.False(trny.Hits(new TournamentInfo { TableSize = 9 }));
        }

        [Fact]
        public void DateRangeSelectsThePeriod()
        {
            // Noon yesterday is well inside the Yesterday period.
            var yesterdayNoon = DateTime.Today.AddDays(-1).AddHours(12);
            var yesterday = new ReportDateRange { Yesterday = true };
            Assert.True(yesterday.Hits(yesterdayNoon));
            // 01:00 today is after yesterday's end, so it misses.
            Assert.False(yesterday.Hits(DateTime.Today.AddHours(1)));

            // Specific dates ending at midnight take in the whole last day.
            var specific = new ReportDateRange
            {
                IsSpecificDatesSelected = true,
                DateStarts = new DateTime(2024, 5, 1),
                DateEnds = new DateTime(2024, 5, 5)
            };
            // DateEnds is midnight on the 5th, yet 23:00 that day still hits, so the end is read
            // as covering the whole day.
            Assert.True(specific.Hits(new DateTime(2024, 5, 5, 23, 0, 0)));
            Assert.False(specific.Hits(new DateTime(2024, 4, 30, 23, 0, 0)));
            // A span from before to after the dates overlaps them; one wholly before does not.
            Assert.True(specific.Intersects(new DateTime(2024, 4, 1), new DateTime(2024, 6, 1)));
            // April 1–30 ends before the May 1 start, so there is no overlap.
            Assert.False(specific.Intersects(new DateTime(2024, 4, 1), new DateTime(2024, 4, 30)));

            // AllTime accepts any date, even one decades in the past.
            Assert.True(new ReportDateRange { AllTime = true }.Hits(new DateTime(2001, 1, 1)));
        }

        [Fact]
        public void WinGraphAddsUpHandsInTheOrderPlayed()
        {
            var start = new DateTime(2024, 3, 1, 20, 0, 0);
            // Builds a tournament hand on the button with a 100 big blind, played the given number
            // of minutes after start.
            ReportHandData Tourney(int minutes, int won, int evDiff, bool sd)
            {
                var data = Hand(Positions.BTN, 9, bb: 100, wentToSd: sd);
                data.Date = start.AddMinutes(minutes);
                data.AmountWon = won;
                data.AllInEvDiff = evDiff;
                data.IsTourney = true;
                return data;
            }

            // Given out of order; chips stay chips in a tournament.
            var points = WinGraphReportViewModel.GetPoints(new[]
            {
                Tourney(10, -300, 0, false), Tourney(0, 500, -200, true), Tourney(5, 100, 0, false)
            });

            // Points are sorted by date before summing: +500 at minute 0, +100 at minute 5, −300
            // at minute 10, giving running totals 500, 600, 300. HandsCount counts 1, 2, 3.
            Assert.Equal(new[] { 500.0, 600.0, 300.0 }, points.Select(p => p.AmountWon));
            Assert.Equal(new[] { 1, 2, 3 }, points.Select(p => p.HandsCount));
            Assert.Equal(start.AddMinutes(10), points[2].Date);
            // The last point holds the totals over all three hands.
            DataModel.WinGraphPoint total = points[2];
            // Only the minute-0 hand went to showdown, so at-SD is 500 and without-SD is 100 − 300
            // = −200.
            Assert.Equal(500.0, total.AmountWonAtSD);
            Assert.Equal(-200.0, total.AmountWonWithoutSD);
            // All-in EV adds the EV differences to the amount won: 300 + (−200) = 100.
            Assert.Equal(100.0, total.AllinEV);
            // In big blinds at 100 each: 300 / 100 = 3 and 100 / 100 = 1.
            Assert.Equal(3.0, total.AmountWonInBB, 6);
            Assert.Equal(1.0, total.AllinEVInBB, 6);
        }
    }
}

namespace ZenreVex.Tests
{
    /// <summary>
    /// The reports window and the sessions of hands imported and built into a PostgreSQL database
    /// of the test's own (ConfigDbServer's server), dropped after, and the player dialog both
    /// windows choose with. In ImportTests' collection: the connection, the statistics cache and
    /// Workflow are static.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class ReportsDatabaseTests
    {
        /// <summary>
        /// Hero is the player whose hands are written and reported. Ann sits at every cash table
        /// and is merged in through aliases.
        /// </summary>
        private static readonly NicknameRoom Hero = new NicknameRoom { Nickname = "Hero", Room = Rooms.PokerStars };
        private static readonly NicknameRoom Ann = new NicknameRoom { Nickname = "Ann", Room = Rooms.PokerStars };

        /// <summary>
        /// Imports Hero's hands (three cash hands, the last one after a long pause, and three $5+$0.50
        /// tournaments, the last one later that day) into a new database, builds their statistics
        /// on a thread of its own (the builders are kept per thread) and runs the body.
        /// </summary>
        private static void WithImportedHands(Action body)
        {
            ServerConnection server = ConfigDbServer.I.ServerConnection;
            // The 22-character prefix plus a GUID is cut to 40 characters, which keeps 18 hex
            // digits to tell runs apart.
            string databaseName = $"zenrevex_test_reports_{Guid.NewGuid():N}".Substring(0, 40);
            string directory = Path.Combine(Path.GetTempPath(), "zenrevex_reports_" + Guid.NewGuid().ToString("N"));
            // Saved so the finally block can put back whatever connection was active before the
            // test.
            IConnectionProvider previous = ConnectionProvider.IConnectionProvider;
            Directory.CreateDirectory(directory);
            // Created before the try, so the finally block only drops a database that exists.
            DatabaseService.CreateDatabase(server, databaseName);
            try
            {
                // From here on, code that reads ConnectionProvider talks to the new test database.
                ConnectionProvider.IConnectionProvider = new Connection(server, databaseName);
                // These registrations replace the Workflow services for the rest of the run. The
                // finally block does not undo them.
                Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
                Workflow.RegisterInstance(new TournamentInfoRepository());
                Workflow.RegisterInstance(new PlayersBaseStatsRepository());
                Workflow.RegisterInstance(new Model.FilterCheckProxyProvider());
                Workflow.RegisterInstance(new PreparedFiltersRepository());
                Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
                new LicenseModule().Initialize();

                // Cash hands at 07:00, 07:05 and 08:00. The 55-minute gap before the third one is
                // what the sessions test splits on.
                File.WriteAllText(Path.Combine(directory, "HH20200601 Alpha II.txt"), string.Join("\r\n\r\n\r\n",
                    HeroLosesInTheBigBlind(300000000001, "07:00:00"), HeroTakesTheBlindsOnTheButton(300000000002, "07:05:00"),
                    HeroLosesInTheBigBlind(300000000003, "08:00:00")));
                // Tournament hands at 07:30, 07:40 and 10:00, one per tournament (91001–91003).
                File.WriteAllText(Path.Combine(directory, "HH20200601 T91001.txt"), string.Join("\r\n\r\n\r\n",
                    TournamentHand(300000000011, 91001, "07:30:00"), TournamentHand(300000000012, 91002, "07:40:00"),
                    TournamentHand(300000000013, 91003, "10:00:00")));
                // The light import reads the files into the database. A start date of
                // DateTime.MinValue excludes no hands by date.
                ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(directory).ToList(), CancellationToken.None, new LightImportObserver(), DateTime.MinValue);

                // Statistics are built from the hands the import left unbuilt. Joining makes sure
                // they are complete before the body reads them.
                var build = new Thread(() => ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, null));
                build.Start();
                build.Join();

                body();
            }
            finally
            {
                // Restores the connection before dropping the database, so nothing is left
                // pointing at a database that no longer exists.
                ConnectionProvider.IConnectionProvider = previous;
                PgDatabaseHelper.DropDatabase(server, databaseName);
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// The dialog subscribes to the UI thread's events where it is made; these tests have no UI
        /// thread to run them (the handlers use WPF's dispatcher), so what is sent there waits.
        /// </summary>
        private static T MadeWithUnpumpedUiThread<T>(Func<T> make)
        {
            // The context is swapped only while make runs. Whatever the object captures in its
            // constructor keeps UnpumpedUiContext after the previous context is put back.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UnpumpedUiContext());
            try
            {
                return make();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Runs a report page's update and waits for it (it updates off the calling thread).
        /// </summary>
        private static T Updated<T>(T report, Action update = null) where T : ReportViewModel
        {
            // Cleared first so that a true left over from an earlier update cannot satisfy the
            // wait.
            report.IsUpdated = false;
            (update ?? report.Update)();
            // Fails the test if the page has not finished within 30 seconds.
            Assert.True(SpinWait.SpinUntil(() => report.IsUpdated, TimeSpan.FromSeconds(30)));
            return report;
        }

        private static void RegisterPlayerDialogServices(params PlayerAlias[] aliases)
        {
            string directory = Path.Combine(Path.GetTempPath(), "zenrevex_aliases_" + Guid.NewGuid().ToString("N"));
            // Aliases are stored in a fresh temp folder under the .pal extension, so each call
            // starts with only the aliases it is given.
            var repository = new Repository<PlayerAlias>(new SaveLoadObjectProto(), directory, ".pal", Path.Combine(directory, "bin"));
            foreach (PlayerAlias alias in aliases)
                repository.AddObject(alias);
            Workflow.RegisterInstance(repository);
            Workflow.RegisterInstance(new PlayersRepository());
            Workflow.RegisterInstance(new ImportStateProvider());
        }

        [Fact]
        public void ReportsWindow_OfImportedHands_ShowsEveryReportOfThePlayerOrAlias()
        {
            WithImportedHands(() =>
            {
                // The alias merges Hero and Ann. Its Id is what the dialog's alias list is
                // searched by later.
                var both = new PlayerAlias { Id = 7002, Name = "Both", Players = new List<NicknameRoom> { Hero, Ann } };
                RegisterPlayerDialogServices(both);
                // Without the choice of an earlier run (ConfigReports), whose restoring would wait
                // for the UI thread.
                ConfigReports.I.LastSelectedPlayer = null;
                ConfigReports.I.LastSelectedAliasId = 0;
                // Built with the posting context in place, since the window creates the player
                // dialog.
                ReportsWindowViewModel window = MadeWithUnpumpedUiThread(() => new ReportsWindowViewModel());
                window.PlayerDialog.SelectPlayerCommand.Execute(Hero);
                // Selecting a player starts a load. Reports are only read once IsLoading drops.
                Assert.True(SpinWait.SpinUntil(() => !window.IsLoading, TimeSpan.FromSeconds(30)));

                // Finds the single page of the given type in the cash or tournament list and waits
                // for its update.
                ReportViewModel Report(bool isTourney, ReportTypes type) => Updated((isTourney ? window.TournamentReports : window.CashReports).Single(x => x.Type == type));

                // Every report page of both lists has rows (or points) for the player's hands.
                Assert.Equal(9, window.CashReports.Count);
                Assert.Equal(7, window.TournamentReports.Count);
                foreach (ReportViewModel report in window.CashReports.Concat(window.TournamentReports))
                {
                    Updated(report);
                    // The row count comes from the page's own type. Any page that is not one of
                    // the three row types is cast to a graph page.
                    int rows = report is WinningsReportViewModel winnings ? winnings.Rows.Count
                        : report is TournamentsReportViewModel tournaments ? tournaments.Rows.Count
                        : report is LastTournamentsReportViewModel last ? last.Rows.Count
                        : ((GraphReportViewModel)report).WinGraph.Points.Count;
                    Assert.True(rows > 0, report.Name);
                }

                // Positions: one row per position with its hands and winnings (cash in dollars).
                var positions = (WinningsReportViewModel)Report(false, ReportTypes.Positions);
                // Hero was in the big blind for hands 1 and 3 and on the button for hand 2, so
                // there are exactly two rows.
                Assert.Equal(new object[] { Positions.BB, Positions.BTN }, positions.Rows.Select(x => x.Title).OrderBy(x => x.ToString()));
                WinningsData bb = positions.Rows.Single(x => Positions.BB.Equals(x.Title)).WinningsData;
                Assert.Equal(2, bb.HandsCount);
                // In each big-blind hand Hero calls to $0.30 and folds the flop, so 2 × −$0.30 =
                // −$0.60.
                Assert.Equal(-0.60, bb.AmountWon, 6);
                // −$0.60 at $0.10 a big blind is −6 bb over 2 hands, which is −300 bb per 100
                // hands.
                Assert.Equal(-300.0, bb.WinRate, 6);
                // On the button Hero puts in $0.10 net after the $0.20 comes back and collects
                // $0.25, a net of +$0.15.
                Assert.Equal(0.15, positions.Rows.Single(x => Positions.BTN.Equals(x.Title)).WinningsData.AmountWon, 6);

                // Results and rooms put every hand in one row; the graph ends on the same total.
                Assert.Equal("NL10, 6max", ((WinningsReportViewModel)Report(false, ReportTypes.Results)).Rows.Single().Title.ToString());
                WinningsReportRow room = ((WinningsReportViewModel)Report(false, ReportTypes.Rooms)).Rows.Single();
                Assert.Equal(Rooms.PokerStars, room.Title);
                Assert.Equal(3, room.WinningsData.HandsCount);
                var graph = (GraphReportViewModel)Report(false, ReportTypes.Graphs);
                Assert.Equal(3, graph.WinGraph.Points.Count);
                // The graph's total equals the sum of the position rows: −0.60 + 0.15 = −0.45.
                Assert.Equal(positions.Rows.Sum(x => x.WinningsData.AmountWon), graph.WinGraph.Total.AmountWon, 6);

                // The report filter narrows the rows to the big blind.
                var filter = new ReportFilter();
                // Only big-blind hands pass, so a single row remains.
                filter.ReportHandDataFilter.PlayerPositions = Positions.BB;
                try
                {
                    Assert.Equal(Positions.BB, Updated(positions, () => positions.OnReportFilterChanged(filter)).Rows.Single().Title);
                }
                finally
                {
                    // Puts back an empty filter even if the check fails, so later checks on this
                    // page see every hand again.
                    Updated(positions, () => positions.OnReportFilterChanged(new ReportFilter()));
                }

                // Tournaments: by buy-in (with rake), one by one and by type, in the main currency.
                TournamentWinningsRow row = ((TournamentsReportViewModel)Report(true, ReportTypes.BuyIns)).Rows.Single();
                // The title is the buy-in with rake, 5 + 0.50 = 5.5. All three tournaments share
                // it.
                Assert.Equal(5.5f, row.Title);
                Assert.Equal(new[] { 91001, 91002, 91003 }, row.TounamentsIds);
                Assert.Equal(3, row.WinningsData.CompletedTournamentsCount);
                // The expected result is −5.5 for each of the three tournaments, −16.5 in all,
                // with no prize counted.
                Assert.Equal(-16.5, row.WinningsData.NetWon, 6);
                // Newest first: 91003 at 10:00, then 91002 at 07:40, then 91001 at 07:30.
                Assert.Equal(new[] { 91003, 91002, 91001 }, ((LastTournamentsReportViewModel)Report(true, ReportTypes.LastTournaments)).Rows.Select(x => x.TournamentInfo.Id));
                Assert.Equal("$5+$0.5 STT 9max", ((TournamentsReportViewModel)Report(true, ReportTypes.TournamentsResults)).Rows.Single().Title.ToString());

                // An alias merges its players' hands.
                window.PlayerDialog.SelectAliasCommand.Execute(window.PlayerDialog.Aliases.Single(x => x.Model.Id == both.Id));
                Assert.True(SpinWait.SpinUntil(() => !window.IsLoading, TimeSpan.FromSeconds(30)));
                // Ann sits in all three cash hands, so the alias counts Hero's 3 and Ann's 3, six
                // in all.
                Assert.Equal(6, ((WinningsReportViewModel)Report(false, ReportTypes.Rooms)).Rows.Single().WinningsData.HandsCount);
            });
        }

        [Fact]
        public void Sessions_OfImportedHands_SplitAtLongPausesAndAddUp()
        {
            WithImportedHands(() =>
            {
                // Statistics are loaded for Hero alone.
                PlayersStatisticsData psd = AliasHelper.GetPlayersPsdAsync(new List<NicknameRoom> { Hero }).Result;

                // Cash: the 55-minute pause after the second hand starts a second session.
                List<CashSession> cash = SessionsHelper.GetSessions(psd.ReportData.CashDatas, out SessionsSummary summary);
                // The first session holds the 07:00 and 07:05 hands. The 08:00 hand opens the
                // second session.
                Assert.Equal(new[] { 2, 1 }, cash.Select(x => x.HandDatas.Count));
                // Length runs from the first hand to the last: 07:00 to 07:05.
                Assert.Equal(TimeSpan.FromMinutes(5), cash[0].Length);
                Assert.Equal(2, summary.SessionsCount);
                Assert.Equal(3, summary.WinningsData.HandsCount);
                // −0.30 + 0.15 − 0.30 = −0.45 over both sessions.
                Assert.Equal(-0.45, summary.WinningsData.AmountWon, 6);
                // The summed duration is 5 minutes, the same as the first session alone, so the
                // one-hand session adds nothing.
                Assert.Equal(TimeSpan.FromMinutes(5), summary.Duration);

                // Tournaments: the two played ten minutes apart form one session.
                List<TournamentSession> tournaments = SessionsHelper.GetTournamentSessions(psd.TournamentSummaries.GetAllSummaries(),
                    Workflow.Get<TournamentInfoRepository>(), Currencies.Dollar, out TournamentSessionsSummary tournamentsSummary);
                // 07:30 and 07:40 fall in one session. 10:00 comes after a long gap and starts
                // another.
                Assert.Equal(new[] { 2, 1 }, tournaments.Select(x => x.Tournaments.Count));
                // Two buy-ins of 5.5 with no prize give −11.
                Assert.Equal(-11.0, tournaments[0].WinData.NetWon, 6);
                Assert.Equal(3, tournamentsSummary.WinData.CompletedTournamentsCount);
                // Three buy-ins of 5.5 add up to 16.5.
                Assert.Equal(16.5, tournamentsSummary.WinData.BuyIns, 6);
            });
        }

        [Fact]
        public void PlayerDialog_SelectsAPlayerThenAnAlias_AndRefusesAChangeWhileAnImportRuns()
        {
            // Unlike the other database tests, this one runs without an imported database. Only
            // the dialog services are registered.
            var alias = new PlayerAlias { Id = 7001, Name = "Both", Players = new List<NicknameRoom> { Hero, Ann } };
            RegisterPlayerDialogServices(alias);
            var observer = new Observer();
            PlayerDialogViewModel dialog = MadeWithUnpumpedUiThread(() => new PlayerDialogViewModel(observer));

            dialog.SelectPlayerCommand.Execute(Hero);
            Assert.Equal(Hero, dialog.SelectedObject);
            // The choice is also written to ConfigPlayerDialog's list of last selected players.
            Assert.Equal(Hero, ConfigPlayerDialog.I.LastSelectedPlayers.First());

            dialog.SelectAliasCommand.Execute(dialog.Aliases.Single(x => x.Model.Id == alias.Id));
            Assert.Equal(new[] { Hero, Ann }, dialog.SelectedPlayersProvider.GetPlayers());
            // The observer receives both choices in order: first the player, then the alias.
            Assert.Equal(new object[] { Hero, alias }, observer.Chosen);

            // While a manual import runs, the dialog refuses to change its selection.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
            try
            {
                // The refusal is told in a message box (IMessageDialogService, WPF), which these tests
                // cannot register, so it ends in an exception; nothing is chosen either way.
                Assert.Throws<NullReferenceException>(() => dialog.SelectPlayerCommand.Execute(Ann));
                Assert.Equal(new object[] { Hero, alias }, observer.Chosen);
                Assert.Same(alias, dialog.SelectedPlayersProvider);
            }
            finally
            {
                // Publishing the stop in finally keeps later tests from running with the import
                // still marked as started.
                Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
            }
        }

        /// <summary>
        /// A player without statistics shows no rows (nor graph) on the report pages, not those of
        /// the player chosen before.
        /// </summary>
        [Fact]
        public void ReportPages_OfAPlayerWithoutStatistics_ShowNoRows()
        {
            WithImportedHands(() =>
            {
                RegisterPlayerDialogServices();
                ConfigReports.I.LastSelectedPlayer = null;
                ConfigReports.I.LastSelectedAliasId = 0;
                ReportsWindowViewModel window = MadeWithUnpumpedUiThread(() => new ReportsWindowViewModel());
                // Every tournament page plus the first cash page. The positive check for Hero
                // relies on his imported hands filling each of them.
                List<ReportViewModel> pages = window.TournamentReports.Append(window.CashReports[0]).ToList();
                // A graph page with no WinGraph counts as 0 rows.
                int[] Rows() => pages.Select(x => x is WinningsReportViewModel winnings ? winnings.Rows.Count
                    : x is TournamentsReportViewModel tournaments ? tournaments.Rows.Count
                    : x is GraphReportViewModel graph ? graph.WinGraph?.Points.Count ?? 0 : ((LastTournamentsReportViewModel)x).Rows.Count).ToArray();

                foreach (NicknameRoom player in new[] { Hero, new NicknameRoom { Nickname = "Nobody", Room = Rooms.PokerStars } })
                {
                    window.PlayerDialog.SelectPlayerCommand.Execute(player);
                    Assert.True(SpinWait.SpinUntil(() => !window.IsLoading, TimeSpan.FromSeconds(30)));
                    // All pages are started together. The next line then waits until none of them
                    // is still updating.
                    pages.ForEach(x => x.Update());
                    Assert.True(SpinWait.SpinUntil(() => pages.All(x => !x.IsUpdating), TimeSpan.FromSeconds(30)));
                    // Hero's pages must have rows. Those of "Nobody", who has no hands, must have
                    // none, which shows that Hero's rows are cleared rather than kept.
                    Assert.All(Rows(), x => Assert.Equal(player.Equals(Hero), x > 0));
                }
            });
        }

        /// <summary>
        /// Post discards the callback, so work handed to this context never runs and the test does
        /// not block on it.
        /// </summary>
        private sealed class UnpumpedUiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        private sealed class Observer : IPlayerDialogObserver
        {
            /// <summary>
            /// Records every choice in the order made, whether player or alias.
            /// </summary>
            public readonly List<object> Chosen = new List<object>();

            public void OnPlayerSelected(NicknameRoom player) => Chosen.Add(player);

            public void OnPlayerAliasSelected(PlayerAlias alias) => Chosen.Add(alias);
        }

        /// <summary>
        /// Holds the server and database name that ConnectionProvider hands to the code under test.
        /// </summary>
        private sealed class Connection : IConnectionProvider
        {
            public Connection(ServerConnection serverConnection, string databaseName)
            {
                ServerConnection = serverConnection;
                DatabaseName = databaseName;
            }

            public ServerConnection ServerConnection { get; }
            public string DatabaseName { get; }
        }

        /// <summary>
        /// A six-max cash hand at $0.05/$0.10 in which Hero posts the big blind, calls a raise to
        /// $0.30 and folds the flop, losing $0.30.
        /// </summary>
        private static string HeroLosesInTheBigBlind(long number, string time) => string.Join("\r\n",
            $"PokerStars Hand #{number}: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 {time} ET",
            "Table 'Alpha II' 6-max Seat #2 is the button",
            "Seat 1: Ann ($10 in chips)",
            "Seat 2: Bob ($12.50 in chips)",
            "Seat 3: Cid ($9 in chips)",
            "Seat 4: Hero ($10 in chips)",
            "Cid: posts small blind $0.05",
            "Hero: posts big blind $0.10",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Ah Kd]",
            "Ann: raises $0.20 to $0.30",
            "Bob: folds ",
            "Cid: folds ",
            "Hero: calls $0.20",
            "*** FLOP *** [As 7d 2c]",
            "Hero: checks ",
            "Ann: bets $0.40",
            "Hero: folds ",
            "Uncalled bet ($0.40) returned to Ann",
            "Ann collected $0.65 from pot",
            "*** SUMMARY ***",
            "Total pot $0.65 | Rake $0",
            "Board [As 7d 2c]",
            "Seat 1: Ann collected ($0.65)",
            "Seat 4: Hero (big blind) folded on the Flop");

        /// <summary>
        /// The same table with Hero on the button. He raises to $0.30, everyone folds, $0.20 is
        /// returned and he collects $0.25.
        /// </summary>
        private static string HeroTakesTheBlindsOnTheButton(long number, string time) => string.Join("\r\n",
            $"PokerStars Hand #{number}: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 {time} ET",
            "Table 'Alpha II' 6-max Seat #4 is the button",
            "Seat 1: Ann ($10 in chips)",
            "Seat 2: Bob ($12.50 in chips)",
            "Seat 3: Cid ($9 in chips)",
            "Seat 4: Hero ($10 in chips)",
            "Ann: posts small blind $0.05",
            "Bob: posts big blind $0.10",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Ah Kd]",
            "Cid: folds ",
            "Hero: raises $0.20 to $0.30",
            "Ann: folds ",
            "Bob: folds ",
            "Uncalled bet ($0.20) returned to Hero",
            "Hero collected $0.25 from pot",
            "*** SUMMARY ***",
            "Total pot $0.25 | Rake $0",
            "Seat 4: Hero (button) collected ($0.25)");

        /// <summary>
        /// A 9-max $5+$0.50 tournament hand. Hero wins 40 chips, but the tournament reports above
        /// count only the buy-in.
        /// </summary>
        internal static string TournamentHand(long number, int tournament, string time) => string.Join("\r\n",
            $"PokerStars Hand #{number}: Tournament #{tournament}, $5+$0.50 USD Hold'em No Limit - Level I (10/20) - 2020/06/01 {time} ET",
            $"Table '{tournament} 1' 9-max Seat #1 is the button",
            "Seat 1: Ann (1500 in chips)",
            "Seat 2: Bob (1500 in chips)",
            "Seat 3: Hero (1500 in chips)",
            "Bob: posts small blind 10",
            "Hero: posts big blind 20",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Qs Qh]",
            "Ann: folds ",
            "Bob: calls 10",
            "Hero: checks ",
            "*** FLOP *** [2c 7d Js]",
            "Bob: checks ",
            "Hero: bets 40",
            "Bob: folds ",
            "Uncalled bet (40) returned to Hero",
            "Hero collected 40 from pot",
            "*** SUMMARY ***",
            "Total pot 40 | Rake 0",
            "Board [2c 7d Js]");
    }
}
