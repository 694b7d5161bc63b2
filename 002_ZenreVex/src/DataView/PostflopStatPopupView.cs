/*
 * Builds a popup for one postflop filter by stacking sections vertically through the base class's
 * AddChild: an overall hand-group bar, an action-profit grid, bet-sizing rows, board-group rows
 * and a list of up to 100 hands. The constructor calls the sections in a fixed order, and that
 * order is the order on screen. Each section reads Filter, Data.StatData and Context from the base
 * class. The restriction flag in Context hides the action profit and the per-size bars. Bet-sizing
 * and board rows attach a hover diagram built from a proxy narrowed by a predicate on each hand's
 * bet-sizing or board-group id.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
  public class PostflopStatPopupView : StatPopupView
  {
    /// <summary>
    /// Caps both the hand list at the end of the constructor and the hands handed to each hover
    /// diagram; the constructor sets it to 100.
    /// </summary>
    private readonly int MAX_HANDS_COUNT;

    /// <summary>
    /// The statistic of a postflop filter: the bar of its hand groups, the action profit of each
    /// group, the statistic by bet sizing and by board, and the hands by group.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
    {
      MAX_HANDS_COUNT = 100;
      // Every section below reads both Filter and StatData, so without either the popup gets no
      // postflop sections.
      if (Filter == null || Data.StatData == null)
        return;

      // Passing true shows value text; the default ids of 0 leave the bar unnarrowed by bet sizing
      // or board.
      AddChild(GetPostflopProgressBarView(true)).WithMargin(0.0, 8.0, 0.0, 0.0);

      // Ids that resolve to no FilterGroup entity are dropped here, so later loops need not
      // null-check groups.
      var postflopGroups = Filter.GetPostflopGroupsIds().Select(x => x.GetEntity<FilterGroup>()).Where(x => x != null).ToList();
      if (postflopGroups.Count > 0 && !Context.IsRestrictionsApllied)
      {
        // A null predicate means no narrowing of the cell hands; the last argument is the negation
        // of the range-research flag.
        var diagramDataProxy = Data.StatData.GetPostlopDiagramDataProxy(Filter, null, !Context.IsRangeResearchReport);
        if (diagramDataProxy != null)
        {
          AddChild(GetHeaderTextBlock("Action profit")).WithMargin(0.0, 16.0, 0.0, 0.0);
          // The grid factory runs only inside the helper, after the header was added, so the grid
          // lands below the header; non-weak groups fill column 0 and weak groups column 2.
          AddActionProfitView(postflopGroups, () => diagramDataProxy, () => AddChild(new Grid().AddColumns(4, GridLength.Auto)).WithMargin(0.0, 8.0, 0.0, 0.0));
        }
      }

      AddBetSizingStatistics();
      AddBoardGroupStatistics();

      // A fresh unnarrowed proxy is requested here, independent of the one above and of the
      // restriction flag.
      var handsGrouped = HandListHelper.GetHandsGrouped(Data.StatData.GetPostlopDiagramDataProxy(Filter, null, !Context.IsRangeResearchReport));
      if (handsGrouped != null)
      {
        // Take runs before Select, so at most 100 hands are turned into view data.
        var hands = handsGrouped.Take(MAX_HANDS_COUNT).Select(GetHandViewData).ToList();
        if (hands.Count > 0)
        {
          AddChild(GetHeaderTextBlock("Hands")).WithMargin(0.0, 16.0, 0.0, 0.0);
          AddChild(new HandListView(hands, Context.NoteGroups)).WithMargin(0.0, 8.0, 0.0, 0.0);
        }
      }
    }
    #region Private Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Grid AddActionProfitView(List<FilterGroup> postflopGroups, Func<PostflopDiagramDataProxy> getDataProxy, Func<Grid> getGridFunc, int gridRow = 0)
    {
      // Invokes the proxy factory before the grid factory, then forwards both results.
      return AddActionProfitView(postflopGroups, getDataProxy.Invoke(), getGridFunc.Invoke(), gridRow);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Grid AddActionProfitView(List<FilterGroup> postflopGroups, PostflopDiagramDataProxy diagramDataProxy, Grid statisticsGrid, int statisticsGridRow = 0)
    {
      // Separate counters let the two columns fill from the same start row: three non-weak groups
      // with hands and one weak group give rows 0 to 2 in column 0 and row 0 in column 2.
      var lastWinRawIndex = statisticsGridRow;
      var lastLossRawIndex = statisticsGridRow;
      foreach (var winGroup in postflopGroups.Where((FilterGroup x) => !x.IsWeak))
      {
        var cellDataProxy = diagramDataProxy.GetCellDataProxy(winGroup.Id);
        // A group without a cell proxy or without hit hands takes no row, so no gap appears.
        if (cellDataProxy != null && cellDataProxy.ListHitedHandsIds.Count != 0)
        {
          AddActionProfitDetail(winGroup.Abbreviation, cellDataProxy.ActionProfitAverage, statisticsGrid, 0, lastWinRawIndex);
          lastWinRawIndex++;
        }
      }

      foreach (var lossGroup in postflopGroups.Where((FilterGroup x) => x.IsWeak))
      {
        var cellDataProxy2 = diagramDataProxy.GetCellDataProxy(lossGroup.Id);
        if (cellDataProxy2 != null && cellDataProxy2.ListHitedHandsIds.Count != 0)
        {
          AddActionProfitDetail(lossGroup.Abbreviation, cellDataProxy2.ActionProfitAverage, statisticsGrid, 2, lastLossRawIndex);
          lastLossRawIndex++;
        }
      }
      return statisticsGrid;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddBetSizingStatistics()
    {
      var betSizingOptions = Filter.GetBetSizingOptions();
      if (betSizingOptions.Count == 0)
      {
        return;
      }

      // The header is added only after this check, so a missing or empty data set leaves no empty
      // section.
      if (Data.StatData.BetSizingDataSet == null || Data.StatData.BetSizingDataSet.Datas.Length == 0 || betSizingOptions.Count <= 0)
      {
        return;
      }

      AddChild(GetHeaderTextBlock("Bet Sizing")).WithMargin(0.0, 16.0, 0.0, 0.0);
      var grid = new Grid().AddColumns(5, GridLength.Auto);
      AddChild(grid).WithMargin(0.0, 8.0, 0.0, 0.0);
      var currentRowIndex = 0;
      // currentRowIndex advances only for shown options, so with three options where the middle
      // one has zero cases the rows are 0 and 1.
      for (var j = 0; j < betSizingOptions.Count; j++)
      {
        BetSizingOption item = betSizingOptions[j];
        StatValue statValue = Data.StatData.BetSizingDataSet.GetStatValue(item.IdShort);
        if (statValue.Cases == 0)
        {
          continue;
        }

        // One grid row is appended before its children are placed into it.
        grid.AddRows(1).AddChild(TitleTextBlock(item.Description), 0, currentRowIndex).AlignLeftCenter();
        var statTextBlock = grid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, currentRowIndex).AlignLeftCenter().WithMargin(8.0, 0.0, 0.0, 0.0);
        // item is declared inside the loop, so each closure compares against its own option's
        // IdShort.
        PopupOnHoverHelper.WithPostflopDigramOnHover(statTextBlock, Data.StatData.GetPostlopDiagramDataProxy(Filter, (PostflopCellHandData x) => x.BetSizingId == item.IdShort, !Context.IsRangeResearchReport), Context, Data.Player.Nickname, Context.NoteGroups, MAX_HANDS_COUNT, null);
        // Restricted views keep the text but leave the bar column empty.
        if (!Context.IsRestrictionsApllied)
        {
          grid.AddChild(GetPostflopProgressBarView(false, item.IdShort), 2, currentRowIndex).WithMargin(16.0, 0.0, 0.0, 0.0);
        }

        NextHerosActionsStatData nexHerosAction = Data.StatData.BetSizingDataSet.GetNexHerosAction(item.IdShort);
        // Columns 3 and 4 are filled only when there are opportunities; their counts come from the
        // folds value and the checks value.
        if (nexHerosAction != null && nexHerosAction.HasOpps)
        {
          grid.AddChild(StatTextBlock("→ FCR", $"{nexHerosAction.HeroFoldsValue.ValueString}/{nexHerosAction.HeroCallsValue.ValueString}/{nexHerosAction.HeroRaisesValue.ValueString}", nexHerosAction.HeroFoldsValue.Opps), 3, currentRowIndex).WithMargin(8.0, 0.0, 0.0, 0.0);
          grid.AddChild(StatTextBlock("BX", $"{nexHerosAction.HeroBetsValue.ValueString}/{nexHerosAction.HeroChecksValue.ValueString}", nexHerosAction.HeroChecksValue.Opps), 4, currentRowIndex).WithMargin(16.0, 0.0, 0.0, 0.0);
        }
        currentRowIndex++;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddBoardGroupStatistics()
    {
      var boardGroupIds = Filter.GetBoardGroupIds();
      if (boardGroupIds.Count == 0)
      {
        return;
      }
      AddChild(GetHeaderTextBlock("Boards")).WithMargin(0.0, 16.0, 0.0, 0.0);
      var boardGroupsGrid = AddChild(new Grid().AddColumns(5, GridLength.Auto)).WithMargin(0.0, 8.0, 0.0, 0.0);
      var currentRowIndex = 0;

      for (var statisticsIndex = 0; statisticsIndex < boardGroupIds.Count; statisticsIndex++)
      {
        // Ids with no entity are skipped without taking a row.
        var boardGroup = boardGroupIds[statisticsIndex].GetEntity<FilterGroup>();
        if (boardGroup == null)
        {
          continue;
        }
        // A missing entry becomes a new BoardGroupStatData, so the checks below read a default
        // object instead of null.
        var statData = Data.StatData.GetBoardGroupStatData(boardGroup.ShortId);
        if (statData == null)
        {
          statData = new BoardGroupStatData();
        }

        var statValue = statData.StatValue;
        // A row is added only when a value exists and the case count is nonzero.
        if (statValue.Value.HasValue && statValue.Cases != 0)
        {
          boardGroupsGrid.AddRows(1).AddChild(TitleTextBlock(boardGroup.Abbreviation), 0, currentRowIndex).AlignLeftCenter();
          // The hover diagram shows only hands whose BoardGroupId matches this group; this call
          // passes Data.Nickname where the bet-sizing rows pass Data.Player.Nickname.
          PopupOnHoverHelper.WithPostflopDigramOnHover(boardGroupsGrid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, currentRowIndex).AlignLeftCenter().WithMargin(8.0, 0.0, 0.0, 0.0), Data.StatData.GetPostlopDiagramDataProxy(Filter, (PostflopCellHandData x) => x.BoardGroupId == boardGroup.ShortId, !Context.IsRangeResearchReport), Context, Data.Nickname, Context.NoteGroups, MAX_HANDS_COUNT, null);
          // Unlike the bet-sizing bar, this bar is added regardless of the restriction flag.
          boardGroupsGrid.AddChild(GetPostflopProgressBarView(false, 0, boardGroup.ShortId), 2, currentRowIndex).WithMargin(16.0, 0.0, 0.0, 0.0);
          var nextHerosActionsStatData = statData.NextHerosActionsStatData;
          if (nextHerosActionsStatData != null && nextHerosActionsStatData.HasOpps)
          {
            boardGroupsGrid.AddChild(StatTextBlock("→ FCR", $"{nextHerosActionsStatData.HeroFoldsValue.ValueString}/{nextHerosActionsStatData.HeroCallsValue.ValueString}/{nextHerosActionsStatData.HeroRaisesValue.ValueString}", nextHerosActionsStatData.HeroFoldsValue.Opps), 3, currentRowIndex).WithMargin(8.0, 0.0, 0.0, 0.0);
            boardGroupsGrid.AddChild(StatTextBlock("BX", $"{nextHerosActionsStatData.HeroBetsValue.ValueString}/{nextHerosActionsStatData.HeroChecksValue.ValueString}", nextHerosActionsStatData.HeroChecksValue.Opps), 4, currentRowIndex).WithMargin(16.0, 0.0, 0.0, 0.0);
          }
          currentRowIndex++;
        }
      }
    }
    #endregion Private Methods

    #region Private Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    FrameworkElement GetPostflopProgressBarView(bool showValueText = false, int betSizingId = 0, int boardGroupId = 0)
    {
      // The cell content carries only the filter id; narrowing comes from the ids passed to the
      // logical view.
      var postflopDiagramCellContent = new PostflopDiagramCellContent
      {
        FilterId = FilterId
      };
      var statisticsViewData = Data;
      var statisticsViewContext = Context;
      var value = boardGroupId;
      var value2 = betSizingId;
      // The logical view takes the bet-sizing id before the board-group id, the reverse of this
      // method's parameters.
      var frameworkElement = new PostflopDiagramViewLogical(postflopDiagramCellContent, statisticsViewData, statisticsViewContext, showValueText, value2, value).GetRootView();
      // Every bar gets a fixed 300 by 20 size, so rows and the top bar line up.
      frameworkElement.Width = 300.0;
      frameworkElement.Height = 20.0;
      return frameworkElement;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private HandViewData GetHandViewData(HandGrouped x)
    {
      // Pairs each grouped hand with the player's nickname and its group for the list view.
      return new HandViewData(x.Hand, Data.Player.Nickname, x.Group);
    }
    #endregion
  }
}
