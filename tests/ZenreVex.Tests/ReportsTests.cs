using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;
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
        private static ReportHandData Hand(Positions position, int tableSize, int bb = 50, int stack = 5000, bool wentToSd = false)
        {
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
            var rows = hands.GroupBy(positions.GetGroup).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(3, rows[Positions.UTG]);
            Assert.Equal(2, rows[Positions.MP]);
            Assert.Equal(1, rows[Positions.BTN]);
            Assert.Equal(Positions.MP1, new PositionsFullRingReportPolicy().GetGroup(Hand(Positions.MP1, 9)));

            // Stacks are bucketed in big blinds: 5000 at 50 is 100 bb, 12000 at 10 is 1200 bb.
            var stacks = new StackSizesReportPolicy(StackSizesReportPolicy.CashReportStacksizes);
            Assert.Equal(new Range(80, 120), stacks.GetGroup(Hand(Positions.BB, 6)));
            Assert.Equal(new Range(300, double.PositiveInfinity), stacks.GetGroup(Hand(Positions.BB, 6, bb: 10, stack: 12000)));
        }

        [Fact]
        public void ReportFilterHitsOnlyMatchingHands()
        {
            // A new filter restricts nothing and survives the protobuf copy the config makes.
            var filter = new ReportFilter();
            Assert.True(filter.HitsAllHands());
            Assert.True(filter.ReportHandDataFilter.Hits(Hand(Positions.CO, 9)));
            Assert.True(filter.Equals(filter.CloneByProto()));

            var handFilter = filter.ReportHandDataFilter;
            handFilter.TableSize = new Range(6, 6);
            handFilter.WentToShowdown = true;
            handFilter.ActionFilter.PreflopActionRows.Add(PreflopActionRows.R);
            Assert.False(filter.HitsAllHands());
            Assert.False(filter.Equals(new ReportFilter()));

            var hit = Hand(Positions.CO, 6, wentToSd: true);
            hit.PreflopActionRow = PreflopActionRows.R;
            Assert.True(handFilter.Hits(hit));

            var otherRow = hit;
            otherRow.PreflopActionRow = PreflopActionRows.None;
            Assert.False(handFilter.Hits(otherRow));
            Assert.False(handFilter.Hits(Hand(Positions.CO, 9, wentToSd: true)));
            Assert.False(handFilter.Hits(Hand(Positions.CO, 6, wentToSd: false)));

            // Tournaments: a set buy-in range keeps out dearer ones and those of unknown buy-in.
            var trny = new TournamentInfoFilter { BuyIn = new Range(0, 10) };
            Assert.True(trny.Hits(new TournamentInfo { BuyIn = 5, TableSize = 9 }));
            Assert.False(trny.Hits(new TournamentInfo { BuyIn = 50, TableSize = 9 }));
            Assert.False(trny.Hits(new TournamentInfo { TableSize = 9 }));
        }

        [Fact]
        public void DateRangeSelectsThePeriod()
        {
            var yesterdayNoon = DateTime.Today.AddDays(-1).AddHours(12);
            var yesterday = new ReportDateRange { Yesterday = true };
            Assert.True(yesterday.Hits(yesterdayNoon));
            Assert.False(yesterday.Hits(DateTime.Today.AddHours(1)));

            // Specific dates ending at midnight take in the whole last day.
            var specific = new ReportDateRange
            {
                IsSpecificDatesSelected = true,
                DateStarts = new DateTime(2024, 5, 1),
                DateEnds = new DateTime(2024, 5, 5)
            };
            Assert.True(specific.Hits(new DateTime(2024, 5, 5, 23, 0, 0)));
            Assert.False(specific.Hits(new DateTime(2024, 4, 30, 23, 0, 0)));

            Assert.True(new ReportDateRange { AllTime = true }.Hits(new DateTime(2001, 1, 1)));
        }

        [Fact]
        public void WinGraphAddsUpHandsInTheOrderPlayed()
        {
            var start = new DateTime(2024, 3, 1, 20, 0, 0);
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

            Assert.Equal(new[] { 500.0, 600.0, 300.0 }, points.Select(p => p.AmountWon));
            Assert.Equal(new[] { 1, 2, 3 }, points.Select(p => p.HandsCount));
            Assert.Equal(start.AddMinutes(10), points[2].Date);
            DataModel.WinGraphPoint total = points[2];
            Assert.Equal(500.0, total.AmountWonAtSD);
            Assert.Equal(-200.0, total.AmountWonWithoutSD);
            Assert.Equal(100.0, total.AllinEV);
            Assert.Equal(3.0, total.AmountWonInBB, 6);
            Assert.Equal(1.0, total.AllinEVInBB, 6);
        }
    }
}
