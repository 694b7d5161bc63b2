/*
 * Builds a stats popup for a preflop filter by adding a hand chart and, when a filter is present,
 * a bet-sizing table to the base popup. Two config switches decide whether the popup shows one
 * chart, two side-by-side charts or none. The table lists each sizing option that has recorded
 * cases, together with hero's follow-up action rates.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using MaterialDalronexDesign;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	public class PreflopStatPopupView : StatPopupView
	{
		/// <summary>
		/// The statistic of a preflop filter: its value, the chart of the hands and the bet
		/// sizings.
		/// </summary>
		public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
		{
			AddDiagram();
			// AddBetSizing reads Filter directly, so it only runs when the base popup has one.
			if (Filter != null)
				AddBetSizing();
		}

		private void AddDiagram()
		{
			var options = new PreflopDiagramOptions { SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id, FilterId = FilterId };
			// If the charts are not split, one chart is shown. If they are split, the secondary
			// and primary charts sit side by side unless the second is suppressed. In that last
			// case no chart is added.
			if(!ConfigPreflopDiagram.I.DisplaySecondDiagramSeparateInStatsPopup)
			{
				var preflopDiagram = new PreflopDiagramViewLogical(options, Data, Context).GetRootView().PackIntoClippingBorder();
				this.AddChild(preflopDiagram.WithMargin(0, 8, 0, 0).AlignToLeft());
			}
			else if(!ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll)
			{
				var preflopDiagram1 = new PreflopDiagramViewLogical(options, Data, Context, isSecondary: true).GetRootView().PackIntoClippingBorder();
				var preflopDiagram2 = new PreflopDiagramViewLogical(options, Data, Context, isSecondary: false).GetRootView().PackIntoClippingBorder();

				this.AddHorizontalStackPanel().WithChildren(preflopDiagram1, preflopDiagram2.WithMargin(16, 0, 0, 0)).AlignToLeft().WithMargin(0, 8, 0, 0);
			}
		}

		/// <summary>
		/// Hides the base method with new, so only calls through this type run this version.
		/// </summary>
		protected new void AddBetSizing()
		{
			List<BetSizingOption> options = Filter.GetBetSizingOptions();
			// With no options, neither the header nor the grid is added.
			if(options.Count == 0)
			{
				return;
			}
			this.AddChild(GetHeaderTextBlock("Bet Sizing")).WithMargin(0, 16, 0, 0);
			Grid betSizingGrid = new Grid().AddColumns(4);
			this.AddChild(betSizingGrid).WithMargin(0, 8, 0, 0);

			// Counts only the rows actually added, apart from i, because zero-case options are
			// skipped. For example, if only options 0 and 2 have cases, they fill rows 0 and 1.
			int rowIndex = 0;
			// When the data set is null, the header and an empty grid still appear.
			if (Data.StatData.BetSizingDataSet != null)
			{
				for (int i = 0; i < options.Count; i++)
				{
					var betSizingOption = options[i];
					StatValue stat = Data.StatData.BetSizingDataSet.GetStatValue(betSizingOption.IdShort);
					if(stat.Cases == 0 )
					{
						continue;
					}
					betSizingGrid.AddRows(1);
					betSizingGrid.AddChild(TitleTextBlock(betSizingOption.Description), 0, rowIndex).AlignLeftCenter();
					betSizingGrid.AddChild(StatTextBlock(stat.ValueString, stat.Opps), 1, rowIndex).AlignLeftCenter().WithMargin(8, 0, 0, 0)
						.WithPreflopDiagramOnHover(new PreflopDiagramOptions(FilterId), Data, Context, title: betSizingOption.IdShort);
					NextHerosActionsStatData nextAction = Data.StatData.BetSizingDataSet.GetNexHerosAction(betSizingOption.IdShort);
					// The fold/call/raise and bet/check columns stay empty for sizings with no
					// recorded next action.
					if(nextAction != null)
					{
						betSizingGrid.AddChild(StatTextBlock("→ FCR", string.Format("{0}/{1}/{2}", nextAction.HeroFoldsValue.ValueString, nextAction.HeroCallsValue.ValueString, nextAction.HeroRaisesValue.ValueString), nextAction.HeroFoldsValue.Opps), 2, rowIndex).WithMargin(8, 0, 0, 0);
						betSizingGrid.AddChild(StatTextBlock("BX", string.Format("{0}/{1}", nextAction.HeroBetsValue.ValueString, nextAction.HeroChecksValue.ValueString), nextAction.HeroChecksValue.Opps), 3, rowIndex).WithMargin(16, 0, 0, 0);
					}
					rowIndex++;
				}
			}
		}
	}
}
