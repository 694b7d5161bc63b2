/*
 * Builds the popup of one statistic as a vertical column of WPF text blocks. The constructor looks
 * up the filter by its id and adds a header with the filter's name. When the view data carries a
 * value, it also adds a line with that value and its opportunities. Derived popups add their own
 * sections through AddChild, AddHorizontalStackPanel and the text block helpers, which share two
 * foreground colours: grey for titles and opportunity counts, white for values. AddBetSizing and
 * AddActionProfitDetail lay values out in two-column grids, one row per entry.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Base of the popups of one statistic (a filter): a column of sections, headed by the
    /// filter's name with the statistic's value and opportunities.
    /// </summary>
    public class StatPopupView : StackPanel
    {
        /// <summary>
        /// These colour strings are turned into a brush by ToBrush each time a block is made.
        /// </summary>
        public const string TitleForeground = "#FFB0B0B0";
        public const string ValueForeground = "White";

        public readonly int FilterId;
        public readonly Filter Filter;
        public readonly StatisticsViewData Data;
        public readonly StatisticsViewContext Context;

        public StatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
        {
            FilterId = filterId;
            Filter = filterId.GetFilter();
            Data = data;
            Context = context;
            Orientation = Orientation.Vertical;

            // The name is read through Filter?, so a filter id that GetFilter does not resolve
            // gives a header with no text.
            AddChild(GetHeaderTextBlock(Filter?.Name));
            // Without stat data or a stat value, no value line is added and the popup starts with
            // the header alone.
            StatValue statValue = data.StatData?.StatValue;
            if (statValue != null)
                AddChild(StatTextBlock(statValue.ValueString, statValue.Opps)).WithMargin(0, 4, 0, 0);
        }

        /// <summary>
        /// Returns the child with the type it was given, so callers can chain WithMargin or other
        /// setters on it.
        /// </summary>
        public T AddChild<T>(T child) where T : UIElement
        {
            Children.Add(child);
            return child;
        }

        public StackPanel AddHorizontalStackPanel()
        {
            return AddChild(new StackPanel { Orientation = Orientation.Horizontal });
        }

        public TextBlock GetHeaderTextBlock(string text)
        {
            return new TextBlock { Text = text, FontSize = 14, FontWeight = FontWeights.Bold, Foreground = ValueForeground.ToBrush() };
        }

        public TextBlock TitleTextBlock(string text)
        {
            return new TextBlock { Text = text, Foreground = TitleForeground.ToBrush() };
        }

        /// <summary>
        /// A value with its opportunities, e.g. "25 (40)".
        /// </summary>
        public TextBlock StatTextBlock(string value, int opps)
        {
            var textBlock = new TextBlock();
            textBlock.Inlines.Add(new Run(value) { Foreground = ValueForeground.ToBrush() });
            // The count is formatted with the invariant culture, so 40 always shows as " (40)"
            // whatever the user's locale.
            textBlock.Inlines.Add(new Run(" (" + opps.ToString(CultureInfo.InvariantCulture) + ")") { Foreground = TitleForeground.ToBrush() });
            return textBlock;
        }

        /// <summary>
        /// A titled value with its opportunities, e.g. "BX 40/60 (12)".
        /// </summary>
        public TextBlock StatTextBlock(string title, string value, int opps)
        {
            TextBlock textBlock = StatTextBlock(value, opps);
            // The title run goes before the value run, so "BX", "40/60" and 12 read "BX 40/60
            // (12)".
            textBlock.Inlines.InsertBefore(textBlock.Inlines.FirstInline, new Run(title + " ") { Foreground = TitleForeground.ToBrush() });
            return textBlock;
        }

        /// <summary>
        /// The average action profit of a group in big blinds, in the grid's given column (title)
        /// and the next one (value).
        /// </summary>
        public void AddActionProfitDetail(string title, double actionProfit, Grid grid, int column, int row)
        {
            // Rows are added until the index exists: a grid with 1 row asked for row 3 gets three
            // more rows, 4 in all.
            while (grid.RowDefinitions.Count <= row)
                grid.AddRows(1);
            grid.AddChild(TitleTextBlock(title), column, row).AlignLeftCenter();
            // "0.##" keeps at most two decimals, so -1.456 shows "-1.46" in Tomato; zero shows "0"
            // in LimeGreen, since only values below zero are red.
            grid.AddChild(new TextBlock
            {
                Text = actionProfit.ToString("0.##", CultureInfo.InvariantCulture),
                Foreground = (actionProfit < 0 ? "Tomato" : "LimeGreen").ToBrush()
            }, column + 1, row).AlignLeftCenter().WithMargin(8, 0, 0, 0);
        }

        /// <summary>
        /// The statistic broken down by the filter's bet sizings: one row per bet sizing that has
        /// cases.
        /// </summary>
        protected void AddBetSizing()
        {
            List<BetSizingOption> options = Filter.GetBetSizingOptions();
            // With no bet sizing options, or no bet sizing data, the section is left out entirely,
            // header included.
            if (options.Count == 0 || Data.StatData?.BetSizingDataSet == null)
                return;

            AddChild(GetHeaderTextBlock("Bet Sizing")).WithMargin(0, 16, 0, 0);
            // Two auto-sized columns hold the description and the value.
            Grid grid = AddChild(new Grid().AddColumns(2, GridLength.Auto)).WithMargin(0, 8, 0, 0);
            int row = 0;
            foreach (BetSizingOption option in options)
            {
                StatValue stat = Data.StatData.BetSizingDataSet.GetStatValue(option.IdShort);
                // Options with no cases are skipped, and row only moves on after a row is filled.
                // Three options where the second has no cases therefore fill rows 0 and 1, with no
                // gap.
                if (stat.Cases == 0)
                    continue;
                grid.AddRows(1);
                grid.AddChild(TitleTextBlock(option.Description), 0, row).AlignLeftCenter();
                grid.AddChild(StatTextBlock(stat.ValueString, stat.Opps), 1, row).AlignLeftCenter().WithMargin(8, 0, 0, 0);
                row++;
            }
        }
    }
}
