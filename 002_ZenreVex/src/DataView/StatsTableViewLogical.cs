/*
 * Builds a grid-shaped view model for a statistics table, with one auto-sized column and row per
 * table column and row, and each visible cell's content wrapped in a border placed at the cell's
 * column, row and spans. In a HUD, cells whose display options the current hand does not hit are
 * parked in NotShownCells. A subscription to the player's dynamic display data then moves cells
 * between ShownCells and NotShownCells as the hand progresses, and OnPlayerFolded strips
 * everything except notes and hands-counter cells. ProcessCellsToShow decides which empty-content
 * cells survive as spacers. GetRootView and the child overrides route child views into a Grid, a
 * StackingGrid, or a Grid wrapped in a ClippingBorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    
    public class StatsTableViewLogical : GridLogical
    {
        private readonly StatisticsViewData data;
        private readonly StatisticsViewContext context;

        /// <summary>
        /// Used as the minimum column width outside a HUD, and also as the per-row minimum height
        /// of postflop diagram cells.
        /// </summary>
        public const double MinColumnWidth = 15;
        public const double MinRowHeight = 10;
        
        private StatsTable statsTable;
        
        public StatsTable StatTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => statsTable;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => statsTable = value;
        }

        /// <summary>
        /// Maps each displayed cell to the border logical added as a child, so the border can be
        /// removed from Children again when the cell is hidden.
        /// </summary>
        public Dictionary<StatsTableCell, FrameworkElementLogical> ShownCells;
        /// <summary>
        /// Cells held back from display, kept so that later dynamic updates can bring them back.
        /// </summary>
        public List<StatsTableCell> NotShownCells;
        
        /// <summary>
        /// Cells whose Row or Column is at or past the table's count are skipped and go to neither
        /// handler. When the table is displayed as a table in the HUD, a default-content cell
        /// survives only as a spacer, and only if its row and its column both hold some non-default
        /// cell. For example, in a 2x2 table with content only at column 0, row 0, the empty cell
        /// at column 1, row 0 is removed because column 1 is never marked. Without that mode every
        /// default-content cell is removed. handleCellToShow may be null, but handleCellToRemove is
        /// always invoked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessCellsToShow(List<StatsTableCell> cells, StatsTable statsTable, Action<StatsTableCell> handleCellToShow, Action<StatsTableCell> handleCellToRemove)
        {
            {
                try
                {
                    bool[] rows = null;
                    bool[] columns = null;

                    // The marker arrays exist only in this mode; the check below tests
                    // DisplayAsTableInHud first, so they are never indexed while null.
                    if (statsTable.DisplayAsTableInHud)
                    {
                        rows = new bool[statsTable.RowCount];
                        columns = new bool[statsTable.ColumnCount];

                        foreach (var cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
                        {
                            if (!cell.IsContentDefault())
                            {
                                columns[cell.Column] = true;
                                rows[cell.Row] = true;
                            }
                        }
                    }

                    foreach (var cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
                    {
                        if (cell.IsContentDefault())
                        {
                            if (!statsTable.DisplayAsTableInHud ||
                                (!rows[cell.Row] || !columns[cell.Column]))
                            {
                                handleCellToRemove(cell);
                                continue;
                            }
                        }

                        if(handleCellToShow != null) handleCellToShow(cell);
                    }
                }
                catch (IndexOutOfRangeException ex)
                {
                    // The index error is logged and swallowed, so cells after the failing one are
                    // given to neither handler.
                    LogSessions.Hud.LogException("IndexOutOfRangeException in StatsTableViewLogical.ProcessCellsToShow", ex);
                }
            }
        }
        
        /// <summary>
        /// Stores the data and context only; Rows, Columns and both cell collections are filled by
        /// the other constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableViewLogical(StatisticsViewData data, StatisticsViewContext context)
        {
            this.data = data;
            this.context = context;
        }

        /// <summary>
        /// The table's cells: in a HUD only those whose display options the hand and the player's
        /// current action state hit; the others are kept to be shown when a later action hits
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableViewLogical(StatsTable statsTable, StatisticsViewData data, StatisticsViewContext context) : this(data, context)
        {
            StatTable = statsTable;
            ShownCells = new Dictionary<StatsTableCell, FrameworkElementLogical>();
            NotShownCells = new List<StatsTableCell>();
            // Every column and row is Auto-sized; minimum sizes are applied later in GetRootView.
            for (int i = 0; i < statsTable.ColumnCount; i++)
                Columns.Add(GridLength.Auto);
            for (int i = 0; i < statsTable.RowCount; i++)
                Rows.Add(GridLength.Auto);

            var cellsToShow = new List<StatsTableCell>();
            foreach (var cell in statsTable.Cells)
            {
                // A cell is held back only in a HUD, when it has display options and a player is
                // in the hand. Before any dynamic data exists it must hit the hand-start check;
                // after that, it must hit both the initial and the dynamic options. Cells without
                // options always go on to ProcessCellsToShow.
                if (context.IsHud && cell.DisplayOptions != null && data.PlayerInHand != null &&
                    !(data.PlayerDynamicDisplayData == null
                        ? DisplayOptionsHelper.HitsOnHandStart(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, !data.PlayerInHand.IsReg, data.GameTypeStatData, cell.ContentFilterId ?? 0)
                        : DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, !data.PlayerInHand.IsReg, data.GameTypeStatData, cell.ContentFilterId ?? 0)
                          && DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, data.PlayerDynamicDisplayData)))
                {
                    NotShownCells.Add(cell);
                    continue;
                }

                cellsToShow.Add(cell);
            }

            // Cells that pass the option checks can still be dropped here as empty non-spacers,
            // and those also land in NotShownCells.
            ProcessCellsToShow(cellsToShow, statsTable, AddShownCell, NotShownCells.Add);

            // UpdateDynamicCells reruns on every dynamic display update published for this player.
            if (context.IsHud)
                context.DisplayDataEventAggregator?.Subscribe(data.Player, UpdateDynamicCells);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddShownCell(StatsTableCell cell)
        {
            // The background falls back to "Transparent", and a border brush is set only when the
            // thickness is non-default.
            FrameworkElementLogical logical = new BorderLogical(GetContentLogicalView(cell, data, context))
            {
                Background = cell.Background?.Value?.Background ?? "Transparent",
                BorderBrush = cell.BorderThickness.IsDefault() ? null : cell.Border?.Value?.Brush,
                BorderThickness = cell.BorderThickness.ToThickness()
            }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            // The view is added before the duplicate check, so a second cell with the same key is
            // still shown but is not tracked in ShownCells and cannot be hidden later.
            AddLogicalChild(logical);

            if (!ShownCells.ContainsKey(cell))
            {
                ShownCells.Add(cell, logical);
                return;
            }

            LogSessions.Main.LogWarning($"Two links to the same cell in StatsTable : Col = {cell.Column}, Row = {cell.Row}");
            // The event is tracked once, while the warning is logged on every occurrence.
            Telemetric.TrackEventOnce("Two links to the same cell in StatsTable");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDynamicCells(PlayerDynamicDisplayData displayData)
        {
            // A view already removed from the visual tree ignores updates.
            if (IsRemovedFromVisualTree) return;

            var cellsToHide = new List<StatsTableCell>();

            // Shown cells with options that no longer hit the new dynamic data lose their views
            // now. They move to NotShownCells only after candidates are chosen, so a cell hidden
            // in this call is not re-added in the same call.
            foreach (var pair in ShownCells.Where(x => x.Key.DisplayOptions != null && !DisplayOptionsHelper.HitsDynamicOptions(x.Key.DisplayOptions, displayData)))
            {
                Children.Remove(pair.Value);
                cellsToHide.Add(pair.Key);
            }

            if (cellsToHide.Count > 0)
            {
                RequiresUpdate = true;
            }

            var cellsToAdd = new List<StatsTableCell>();

            // Only non-default cells are considered. A cell with options returns when it hits both
            // the dynamic and the initial options, and when it either has dynamic options or it is
            // a replayer that hides folded HUDs and the player has not folded.
            foreach (var cell in NotShownCells.Where(x => !x.IsDefault()))
            {
                if (cell.DisplayOptions != null &&
                    (cell.DisplayOptions.HasDynamicOpitons() || context.IsReplayer && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded) &&
                    DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, displayData) &&
                    DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, !data.PlayerInHand.IsReg, data.GameTypeStatData, cell.ContentFilterId ?? 0))
                {
                    cellsToAdd.Add(cell);
                    continue;
                }

                // In the replayer, option-less cells parked by OnPlayerFolded come back once the
                // player is no longer folded.
                if (context.IsReplayer && cell.DisplayOptions == null && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded)
                {
                    cellsToAdd.Add(cell);
                }
            }

            foreach (var cell in cellsToHide)
            {
                ShownCells.Remove(cell);
                NotShownCells.Add(cell);
            }

            if (cellsToAdd.Count <= 0) return;

            // Spacer rules are checked against everything that would be visible. There is no show
            // handler, and the remove handler only drops rejected candidates from cellsToAdd.
            // Already-shown keys passed to it are not in that list, so they stay shown.
            ProcessCellsToShow(ShownCells.Keys.Union(cellsToAdd).ToList(), StatTable, null, x => cellsToAdd.Remove(x));

            // When every candidate was rejected as an empty non-spacer, no layout refresh is
            // requested.
            if (cellsToAdd.Count <= 0) return;

            RequiresUpdate = true;

            foreach (var cell in cellsToAdd)
            {
                AddShownCell(cell);
                NotShownCells.Remove(cell);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasCellsToShowAfterFold()
        {
            return ShownCells.Any(x => x.Key.Content is NotesIconCellContent || x.Key.Content is HandsCounterCellContent);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayerFolded()
        {
            // The list is materialized because ShownCells is modified inside the loop.
            var cellsToRemove = ShownCells.Where(x => !(x.Key.Content is NotesIconCellContent) && !(x.Key.Content is HandsCounterCellContent)).ToList();

            foreach (var pair in cellsToRemove)
            {
                Children.Remove(pair.Value);

                ShownCells.Remove(pair.Key);

                // Only the replayer keeps removed cells for a later return; elsewhere they leave
                // both collections.
                if (context.IsReplayer)
                {
                    NotShownCells.Add(pair.Key);
                }
            }

            if (cellsToRemove.Count > 0)
            {
                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Content types are checked in order, and the first match wins. The restriction and report
        /// checks read this instance's context, while the created views receive the context
        /// parameter. Blank text yields null, which leaves the border empty. Unmatched or
        /// restricted content yields an empty GridLogical.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrameworkElementLogical GetContentLogicalView(StatsTableCell cell, StatisticsViewData data, StatisticsViewContext context)
        {
            if (cell.Content is NicknameCellContent && !this.context.IsRangeResearchReport)
            {
                return new NicknameCellContentViewLogical((NicknameCellContent)cell.Content, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is TextCellContent)
            {
                var f = cell.Content as TextCellContent;

                if (string.IsNullOrWhiteSpace(f.Text))
                {
                    return null;
                }

                // A ColorRangesDependancyId of 0 keeps the caller's data. Any other value clones
                // the data with that id's stat data, or with null stat data when no game-type data
                // exists.
                return new TextCellContentViewLogical(f, f.ColorRangesDependancyId == 0 ? data : data.Clone().WithStatData(data.GameTypeStatData != null ? data.GameTypeStatData.GetStatData(f.ColorRangesDependancyId) : null), context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is StatCellContent<Filter>)
            {
                // The generic Filter content is passed on as the non-generic StatCellContent type.
                return new FilterCellContentViewLogical(cell.Content as StatCellContent, data, context, cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is StatCellContent<ExpressionStat>)
            {
                return new ExpressionStatCellContentViewLogical(cell.Content as StatCellContent<ExpressionStat>, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is BadgeCellContent)
            {
                return new BadgeCellContentViewLogical(cell.Content as BadgeCellContent, data.Player, data.GameTypeOption, context, data).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is PostflopDiagramCellContent && !this.context.IsRestrictionsApllied)
            {
                // The minimum size grows with the spans. For example, 2 columns by 3 rows gives a
                // MinWidth of 50 and a MinHeight of 45.
                return new PostflopDiagramViewLogical((PostflopDiagramCellContent)cell.Content, data.Clone().WithStatData(data.GameTypeStatData != null ? data.GameTypeStatData.GetStatData(((PostflopDiagramCellContent)cell.Content).FilterId) : null), context, false){ MinWidth = cell.ColumnSpan * 25, MinHeight = cell.RowSpan * MinColumnWidth }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is NotesIconCellContent && !this.context.IsRangeResearchReport)
            {
                return new NotesIconViewLogical(data, context).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            if (cell.Content is HandsCounterCellContent && !this.context.IsRangeResearchReport)
            {
                return new HandsCounterViewLogical((HandsCounterCellContent)cell.Content, data.Player, context).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            }

            return new GridLogical();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // A HUD table not displayed as a table gets a StackingGrid. Minimum sizes are 0 in a
            // HUD and 15 by 10 elsewhere.
            var grid = context.IsHud && !StatTable.DisplayAsTableInHud ? new StackingGrid() : new Grid();
            Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition().WithMinWidth(context.IsHud ? 0 : MinColumnWidth)));
            Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition().WithMinHeight(context.IsHud ? 0 : MinRowHeight)));

            // Only the HUD table mode is wrapped, clipping content to 2-pixel rounded corners;
            // AddChild, RemoveChild and GetChildrenViews unwrap this border.
            if (StatTable.DisplayAsTableInHud && context.IsHud)
            {
                return new ClippingBorder()
                {
                    CornerRadius = new CornerRadius(2),
                    Child = grid
                };
            }

            return grid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            // The root is either the clipping border around a grid or the grid itself, as built by
            // GetRootView.
            var grid = rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>();

            grid.Children.Add(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            var grid = rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>();

            grid.Children.Remove(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            var grid = rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>();

            return grid.Children.Cast<FrameworkElement>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCellsString()
        {
            string result = null;

            for (int row = 0; row < Rows.Count; row++)
            {
                var rowCells = ShownCells.Values.Where(x => x.Row == row).ToList();

                if (rowCells.Count <= 0)
                {
                    continue;
                }

                for (int column = 0; column < Columns.Count; column++)
                {
                    var f = rowCells.FirstOrDefault(x => x.Column == column);

                    if (f == null)
                    {
                        continue;
                    }

                    if (f is BorderLogical)
                    {
                        f = f.Cast<BorderLogical>().FirstChild;
                    }

                    if (f == null)
                    {
                        result += "Emty ";
                    }
                    else
                    {
                        result = result + f.ToString() + "  ";
                    }
                }

                result += "\n";
            }

            return result ?? "no_shown_cells";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness GetPadding(StatsTableCell cell)
        {
            if (!ConfigHudGeneral.I.CustomGapBetweenStats || !context.IsHud)
            {
                return cell.Padding.ToThickness();
            }

            return new Thickness(ConfigHudGeneral.I.GapBetweenStatsY, ConfigHudGeneral.I.GapBetweenStatsY - 3, 0, 0);
        }
    }
}
