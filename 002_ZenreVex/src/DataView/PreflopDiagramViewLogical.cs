/*
 * Builds a preflop hand chart for one filter and one player out of per-game-type statistics and
 * keeps the chart's cells as a list of render data. The constructor fills the cells and then
 * subscribes UpdateCells, which clears and refills the same list through AddCells whenever a hand
 * appears that no cell yet holds. GetRootView wraps the drawn cells and an overlay rectangle in a
 * grid, and puts that grid inside a rounded clipping border when the size has a corner radius.
 * AddChild, GetChildrenViews and RemoveChild must walk the same nesting. Hovering a cell opens a
 * popup that lists the cell's hands, and the popup tree closes when the mouse leaves for anything
 * other than that cell or its window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
	public class PreflopDiagramViewLogical : GridLogical
	{
		private readonly PreflopDiagramOptions preflopDiagramOptions;
		private readonly StatisticsViewData statisticsViewData;
		private readonly StatisticsViewContext statisticsViewContext;


		/// <summary>
		/// These three values are passed to GetDataProxy on every rebuild, so they shape each
		/// version of the cells.
		/// </summary>
		private readonly bool isThreeBetOrMore;
		private readonly int limpCount;
		/// <summary>
		/// Stays null until the constructor or the first AddCells sets it, and then keeps its
		/// value, so later rebuilds draw the same action.
		/// </summary>
		private bool? isRaise;

		private readonly bool[] actions;

		private PreflopDiagramSize preflopDiagramSize;
		/// <summary>
		/// The same list instance is cleared and refilled in place, and GetRootView hands this
		/// instance to the renderer.
		/// </summary>
		private List<PreflopDiagramCellRenderData> Cells;

		/// <summary>
		/// Static, so one brush cache is shared by every diagram instance.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache = new BrushCache();

		/// <summary>
		/// The chart of the filter's hands at the size of the options. isSecondary draws one action
		/// only: the filter's last action (false) or the other one (true); without it the chart is
		/// of the filter's last action, or double when the second chart is shown here. The chart
		/// follows the player's statistics of the filter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreflopDiagramViewLogical(PreflopDiagramOptions preflopDiagramOptions, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext,
			bool isThreeBetOrMore = false, int limpCount = 0, bool[] actions = null, bool? isSecondary = null)
		{
			this.preflopDiagramOptions = preflopDiagramOptions;
			this.statisticsViewData = statisticsViewData;
			this.statisticsViewContext = statisticsViewContext;
			this.isThreeBetOrMore = isThreeBetOrMore;
			this.limpCount = limpCount;
			this.actions = actions;
			preflopDiagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(preflopDiagramOptions.SizeId);
			Cells = new List<PreflopDiagramCellRenderData>();

			Filter filter = preflopDiagramOptions.FilterId.GetEntity<Filter>();
			// isRaise is the filter's last-action flag XOR isSecondary. For example, a raise
			// filter with isSecondary true gives isRaise false, which draws the call chart. This
			// has to run before AddCells, because AddCells only fills isRaise while it is null.
			if (isSecondary != null && filter != null)
				isRaise = filter.IsLastPlayersActionRaise() != isSecondary.Value;

			// Cells are built before the subscription, so the first view already has data. The
			// subscription key is the filter id, the player and a game type that may be null.
			AddCells();
			statisticsViewContext.FilterStatDataEventAggregator?.Subscribe(preflopDiagramOptions.FilterId, statisticsViewData.Player,
				statisticsViewData.GameTypeOption?.GameType, UpdateCells);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateCells()
		{
			Int32? lastHandId = statisticsViewData.GameTypeStatData?.GetStatData(preflopDiagramOptions.FilterId)?.PreflopDiagramData?.PreflopCellDatas?.LastOrDefault().HandId;

			// Rebuilding happens only when the newest hand id is not yet in any of the current
			// cells. A null or 0 id, or an id already shown, leaves the cells as they are.
			if (lastHandId == null || lastHandId == 0 || Cells.Any(x => x.CallHands.Contains(lastHandId.Value) || x.RaiseHands.Contains(lastHandId.Value)))
				return;

			// The inherited flag is set before the list is emptied and refilled.
			RequiresUpdate = true;
			Cells.Clear();

			AddCells();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddCells()
		{
			// The third argument is false only in the range research report. If any link in this
			// chain is null, no cells are added and the list stays empty.
			PreflopDiagramDataProxy preflopDiagramDataProxy = statisticsViewData.GameTypeStatData?.GetStatData(preflopDiagramOptions.FilterId)?.GetPreflopDiagramData()?.GetDataProxy(isThreeBetOrMore, limpCount, !statisticsViewContext.IsRangeResearchReport, actions);
			if (preflopDiagramDataProxy != null)
			{
				Filter filter = preflopDiagramOptions.FilterId.GetEntity<Filter>();
				if (filter != null)
				{
					Boolean buildSecondDiagram = IsNeedToDisplaySecondDiagram(statisticsViewContext, preflopDiagramOptions, filter);

					if (isRaise == null)
					{
						isRaise = filter.IsLastPlayersActionRaise();
					}

					// In the double chart, the call and raise percents are computed once and
					// passed to every cell.
					if (buildSecondDiagram)
					{
						Double callHandsPercent = GetPercent(preflopDiagramDataProxy.CallHands);
						Double raiseHandsPercent = GetPercent(preflopDiagramDataProxy.RaiseHands);

						// Each diagram index found in either dictionary gets exactly one cell,
						// carrying both of its hand lists. GetHands(true) fills the slot that the
						// raise branch below fills with raise hands.
						foreach (Byte handsDiagramIndex in preflopDiagramDataProxy.CallHands.Select(x => x.Key).Union(preflopDiagramDataProxy.RaiseHands.Select(x => x.Key)).Distinct())
						{
							Cells.Add(new PreflopDiagramCellRenderData(
								handsDiagramIndex,
								preflopDiagramDataProxy.GetHands(true, handsDiagramIndex),
								preflopDiagramDataProxy.GetHands(false, handsDiagramIndex),
								callHandsPercent,
								raiseHandsPercent,
								isRaise.Value,
								statisticsViewData.Player,
								true,
								preflopDiagramSize));
						}
					}
					else if (isRaise.Value)
					{
						// The call hand list is left empty and the call percent is 0, so only
						// raise data is drawn.
						Double percent = GetPercent(preflopDiagramDataProxy.RaiseHands);

						foreach (KeyValuePair<Byte, List<Int32>> keyValuePair in preflopDiagramDataProxy.RaiseHands)
						{
							Cells.Add(new PreflopDiagramCellRenderData(
								keyValuePair.Key,
								keyValuePair.Value,
								new List<Int32>(),
								0,
								percent,
								true,
								statisticsViewData.Player,
								false,
								preflopDiagramSize));
						}
					}
					else
					{
						// This mirrors the raise branch: the raise hands are empty, the raise
						// percent is 0 and the action flag is false.
						Double percent = GetPercent(preflopDiagramDataProxy.CallHands);

						foreach (KeyValuePair<Byte, List<Int32>> keyValuePair in preflopDiagramDataProxy.CallHands)
						{
							Cells.Add(new PreflopDiagramCellRenderData(
								keyValuePair.Key,
								new List<Int32>(),
								keyValuePair.Value,
								percent,
								0,
								false,
								statisticsViewData.Player,
								false,
								preflopDiagramSize));
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Double GetPercent(Dictionary<Byte, List<Int32>> hands)
		{
			// Averages each cell's hand count divided by that cell's weight. For example, counts 3
			// and 2 with weights 6 and 4 give (0.5 + 0.5) / 2 = 0.5. An empty dictionary gives 0.0
			// / 0, which is NaN.
			return hands.Sum(x => x.Value.Count / (Double)PreflopDiagramHelper.GetCellWeight(x.Key)) / hands.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean IsNeedToDisplaySecondDiagram(StatisticsViewContext statisticsViewContext, PreflopDiagramOptions preflopDiagramOptions, Filter filter)
		{
			// The config switches are checked in order, and the first one that applies turns the
			// second chart off. Otherwise the filter decides, and a null filter counts as true.
			if (ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll)
				return false;

			if (ConfigPreflopDiagram.I.DoNotDisplayDoubleDiagramInHUD && statisticsViewContext.IsHud)
				return false;

			if (ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramInMainPopup && statisticsViewContext.IsMainPopup)
				return false;

			if (ConfigPreflopDiagram.I.DisplaySecondDiagramSeparateInStatsPopup && statisticsViewContext.IsStatsPopup)
				return false;

			return filter?.BuildSecondDiagram ?? true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			// The passed view is ignored, and a fresh tree is built from the current cells.
			return GetRootView();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			// весь этот кусок из-за того что если ставить два маркера, то нижний перекрывает верхний.
			SimpleGrid rootGrid = new SimpleGrid()
			{
				Width = preflopDiagramSize.Edge,
				Height = preflopDiagramSize.Edge,
				Background = PreflopDiagramBrushProvider.GetBackgroundBrush(preflopDiagramOptions.SizeId)
			};

			// Each cell's edge is the diagram edge divided by 13.
			PreflopDiagramDataRendered preflopDataRendered = new PreflopDiagramDataRendered(Cells, preflopDiagramSize.Edge / 13, PreflopDiagramBrushCache, preflopDiagramSize);

			// Hovering over a drawn cell calls OnMouseHoverCell with that cell's hand list as the
			// drawn element.
			DrawnElementMouseEvents.SetEnabled(preflopDataRendered, true);
			DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(preflopDataRendered, OnMouseHoverCell);
			preflopDataRendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;


			rootGrid.Children.Add(preflopDataRendered);

			// The overlay does not take hit tests, so mouse events pass through it to the rendered
			// cells beneath.
			Rectangle rect = new Rectangle()
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(preflopDiagramSize.Id),
				IsHitTestVisible = false
			};

			if (preflopDiagramSize.ShowCardMarkers)
			{
				// где-то внутри скрывается пустая верхний блок размером в один слой, из-за чего маркера получаются не точно на верхней линии сетки.
				rect.Margin = new Thickness(-10, -10, 0, 0);
			}

			rootGrid.Children.Add(rect);


			// With rounded corners, the tree is outer grid, then clipping border, then rootGrid.
			// The outer grid is returned here and RootView is not assigned.
			if (!preflopDiagramSize.CornerRadius.IsAlmostZero())
			{
				ClippingBorder clippingBorder = new ClippingBorder() { CornerRadius = new CornerRadius(preflopDiagramSize.CornerRadius) };
				clippingBorder.Child = rootGrid;

				SimpleGrid parentGrid = new SimpleGrid() { Children = { clippingBorder } };

				return parentGrid;
			}

			RootView = rootGrid;

			return rootGrid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			// rootView must come from GetRootView at this same size. If the corner-radius choice
			// does not match the tree's shape, the casts throw.
			if (!preflopDiagramSize.CornerRadius.IsAlmostZero())
			{
				((SimpleGrid)((ClippingBorder)((SimpleGrid)rootView).Children[0]).Child).Children.Add(child);
				return;
			}

			((SimpleGrid)rootView).Children.Add(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			if (!preflopDiagramSize.CornerRadius.IsAlmostZero())
				yield return (FrameworkElement)((SimpleGrid)((ClippingBorder)((SimpleGrid)rootView).Children[0]).Child).Children[0];
			else
				yield return (FrameworkElement)((SimpleGrid)rootView).Children[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			// Follows the same nesting as AddChild.
			if (!preflopDiagramSize.CornerRadius.IsAlmostZero())
			{
				((SimpleGrid)((ClippingBorder)((SimpleGrid)rootView).Children[0]).Child).Children.Remove(child);
				return;
			}

			((SimpleGrid)rootView).Children.Remove(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseHoverCell(Object sender, DrawnElementEventArgs eventArgs)
		{
			UIElement visual = (UIElement)sender;

			// In the HUD, no popup opens while popups are turned off globally.
			if (statisticsViewContext.IsHud && HudManager.IsPopupsDisabled)
				return;

			List<Int32> hands = (List<Int32>)eventArgs.DrawnElement;

			// окно захватит мышку, но PopupShowHelper проверит, находится ли под мышкой дочерний элемент, а потом окно проверит свои дочерние окна, и может несколько из них закрыть.
			PopupTreeHelper.CloseAllChildPopupsOfParentWindow(visual);

			// The range research report lists only the first 30 hands. In hero mode the hero name
			// is used instead of the player's nickname.
			PopupWindow window = new PopupWindow(5, 5)
			{
				Content = new HandListView(statisticsViewContext.IsRangeResearchReport ? hands.Take(30).ToHandsFromDatabase(true, true) : hands.ToHandsFromDatabase(true, true), 
					statisticsViewContext.IsHerosStatisticsMode ? statisticsViewContext.HeroName : statisticsViewData.Nickname, (FilterGroup)null, statisticsViewContext.NoteGroups, preflopDiagramOptions.FilterId)
			}
				.ReduceHeightToFitWorkingArea()
				.ToMoveWindowByLeftMouse()
				.ToPinOnRightClick()
				.ToPinOnMoved()
				.ToCloseOnLeftClick();

			// These links are set before Show so that the tree helpers and the mouse-leave handler
			// can find the parent element, the hovered cell and the window.
			PopupTreeHelper.SetGuid(visual, window);
			PopupTreeHelper.SetParentElement(window, visual);
			PopupTreeHelper.SetChildPopupWindow(visual, window);
			PopupTreeHelper.SetParentDrawnElement(window, eventArgs.DrawnElement);

			Window parentWindow = visual.FindParentWindow();

			if (parentWindow != null)
				PopupTreeHelper.SetChildPopupWindow(parentWindow, window);

			window.Show();

			// The handler is attached only after the window is shown.
			window.MouseLeave += OnPopupWidnowMouseLeave;
		}

		// очень похоже на PopupShowHelper.OnMousLeaveButton, но не совпадает
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnPopupWidnowMouseLeave(Object sender, MouseEventArgs e)
		{
			PopupWindow window = (PopupWindow)sender;

			Guid uid = PopupTreeHelper.GetGuid(window);

			UIElement elementUnderMouse = HitTestHelper.GetElementUnderMouse();

			// With nothing under the mouse, the whole popup tree of this window is closed.
			if (elementUnderMouse == null)
			{
				PopupTreeHelper.ClosePopupsTree(uid);
				return;
			}

			// If the mouse is back on the parent element, the popup stays only while the same
			// drawn cell is hovered. The drawn elements are compared by reference.
			if (Equals(elementUnderMouse, PopupTreeHelper.GetParentElement(window)))
			{
				// под мышкой наш родитель может быть и не классическим
				if (elementUnderMouse.Cast<IDrawnElementsHitTester>().GetHitedDrawnElement(e.GetPosition(elementUnderMouse)) == PopupTreeHelper.GetParentDrawnElement(window))
					return;

				PopupTreeHelper.CloseAllChildPopupsOfParentWindow(elementUnderMouse);
				return;
			}

			// если родитель не под мышкой, то разрешение находиться под мышкой есть у окна, в котором он нарисован
			Window parentWindow = elementUnderMouse.FindParentWindow();

			// If the element under the mouse has no window, the tree is closed. Otherwise only
			// that window's child popups are checked.
			if (parentWindow == null)
			{
				PopupTreeHelper.ClosePopupsTree(uid);
				return;
			}

			// но нужно еще проверить его детей
			PopupTreeHelper.CloseAllChildPopups(parentWindow);
		}
	}
}
