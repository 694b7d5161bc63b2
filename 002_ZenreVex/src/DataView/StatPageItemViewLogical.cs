/*
 * Wraps one positioned item of a statistics page in a bordered view and builds the item's content
 * view according to its content type. In HUD mode the item is also made draggable and clickable.
 * When an item is dragged, its pixel move is clamped to the parent grid and converted into a
 * fraction of the table's client area. That fraction is published through the shared event
 * aggregator. Every HUD item built with delta params receives the event on the UI thread and
 * shifts itself by the same fraction of its own table's area when its params match. A left click
 * opens the player's main statistics popup unless popups are disabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
	public class StatPageItemViewLogical : BorderLogical
	{
		readonly StatisticsViewContext context;

		public StatPageItem StatPageItem { get; set; }
		public StatisticsViewData Data { get; set; }
		public HudDeltaParams HudDeltaParams { get; set; }
		public int SeatNmbInHud { get; set; }
		public NicknameRoom Player { get; set; }

		/// <summary>
		/// An item of a popup page, placed at its position on the page.
		/// </summary>
		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context)
		{
			this.context = context;
			StatPageItem = statPageItem;
			Data = data;
			Player = data.Player;
			// Items are placed by left and top margin only, so X and Y are offsets from the
			// container's top-left corner; drags later change this same margin.
			Margin = new Thickness(statPageItem.X, statPageItem.Y, 0, 0);
			if (statPageItem.Border != null)
			{
				BorderBrush = statPageItem.Border.Brush;
				BorderThickness = statPageItem.Border.BorderThickness;
			}

			AddLogicalChild(GetContentLogicalView(statPageItem, data, context));
		}

		/// <summary>
		/// An item of a HUD; it follows the moves of the same item at other tables.
		/// </summary>
		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
			: this(statPageItem, data, context)
		{
			HudDeltaParams = hudDeltaParams;
			SeatNmbInHud = hudDeltaParams.SeatNmb;
			// Delivered on the UI thread because the handler changes the view's margin.
			Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud, ThreadOption.UIThread);
		}

		/// <summary>
		/// The logical of the item's content; null for content it cannot show.
		/// </summary>
		public static FrameworkElementLogical GetContentLogicalView(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (statPageItem.Content)
			{
				case StatsTable statsTable:
					return new StatsTableViewLogical(statsTable, data, context);
				case PreflopDiagramOptions preflopDiagramOptions:
					return new PreflopDiagramViewLogical(preflopDiagramOptions, data, context);
				case NotesContainer notesContainer:
					// An unset (NaN) width is passed to the notes view as 0.
					return new NotesContainerViewLogical(notesContainer, data, context, double.IsNaN(statPageItem.Width) ? 0 : statPageItem.Width);
				case HandsContainer _:
					// An unset or non-positive size becomes infinity on that axis, leaving the
					// hands view unconstrained there; for example, Width 250 and Height NaN give
					// Size(250, ∞).
					return new HandsContainerViewLogical(data, context, new Size(
						double.IsNaN(statPageItem.Width) || statPageItem.Width <= 0 ? double.PositiveInfinity : statPageItem.Width,
						double.IsNaN(statPageItem.Height) || statPageItem.Height <= 0 ? double.PositiveInfinity : statPageItem.Height));
				case Popup popup:
					// The popup gets a cloned context marked as inner, so its own items skip the
					// drag setup in GetRootView.
					return new PopupViewLogical(popup, data, context.Clone().Do(x => x.IsInnerPopup = true));
				default:
					return null;
			}
		}

		public override FrameworkElement GetRootView()
		{
			FrameworkElement result = base.GetRootView();
			if (context.IsHud)
			{
				// Only top-level HUD items are made draggable and publish moves; inner popup items
				// are not.
				if (!context.IsInnerPopup)
				{
					MovingHelper.SetEnabled(result, true);
					MovingHelper.SetMoveByLeftMouse(result, true);
					MovingHelper.SetMoveByRightMouse(result, true);

					MovingHelper.SetContainerType(result, MovingHelper.ContainerTypes.Grid);

					// The lock is passed as a lambda rather than a fixed value, so it reflects the
					// setting whenever MovingHelper evaluates it.
					MovingHelper.SetCondition(result, () => !ConfigHudGeneral.I.IsHudLocked);
					MovingHelper.SetPublishBoolEventContinuosly(result, true);
					MovingHelper.AddMovedHandler(result, OnStatPageItemMoved);
				}

				// The click handler is attached to inner popup items as well; the background brush
				// set next lets the border's empty area also take mouse hits.
				result.MouseLeftButtonDown += OnMouseLeftButtonDown;

				((Border)result).Background = "#01000000".ToBrush();
			}

			return result;
		}

		void ShiftByMovedItem(StatPageItemMovedInHudEventArgs args, FrameworkElement element)
		{
			// The dragged item has already moved, so it ignores its own event.
			if (args.StatPageItemViewLogical == this)
				return;

			// Only panels with equal delta params, the replayer flag aside, follow. Replayer and
			// live panels stay apart unless sync with the real game is on.
			HudDeltaParams movedParams = args.StatPageItemViewLogical.HudDeltaParams;
			movedParams.IsReplayer = HudDeltaParams.IsReplayer;
			if (!movedParams.Equals(HudDeltaParams))
				return;

			if (!ConfigReplayer.I.SynscronizeHUDWithRealGame &&
			    context.IsReplayer != args.StatPageItemViewLogical.context.IsReplayer)
				return;

			TableHudManager tableHudManager = context.TableHudManager;
			// Without a table manager or a client area, nothing is shifted.
			Rect? tableClientArea = tableHudManager?.GetTableClientArea();
			if (tableClientArea != null)
			{
				Size size = new Size(tableClientArea.Value.Width, tableClientArea.Value.Height);
				// The delta is a fraction of the table area, so it is scaled back to pixels for
				// this table. A delta X of 0.05 on a 1000-pixel-wide table shifts the item 50
				// pixels, which keeps items on differently sized tables in proportion.
				element.ShiftMargin(size.Width * args.Delta.X, size.Height * args.Delta.Y);
			}
		}

		void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
		{
			try
			{
				var border = (Border)sender;

				var child = (FrameworkElement) border.Child;

				var tableClientArea = context.TableHudManager?.GetTableClientArea();
				var parentGrid = border.FindParent<Grid>();

				// Without a table area or a parent grid, no move is published.
				if (tableClientArea == null || parentGrid == null)
					return;

				Size size = new Size(tableClientArea.Value.Width, tableClientArea.Value.Height);
				// The pixel move becomes a fraction of the client area: a 40-pixel move across an
				// 800-pixel-wide area gives 0.05.
				var leftTopPoint = new Point(e.Delta.X / size.Width, e.Delta.Y / size.Height);

				// If the drag left the item partly outside the parent grid, it is clamped back
				// inside and the published delta is corrected by the clamp. For example, a left
				// margin of -20 on an 800-wide area is set to 0 and adds 20/800 = 0.025 to X, so
				// other tables follow the move this item actually made.
				if ((border.Margin.Left < 0) || (border.Margin.Top < 0) ||
				    (border.Margin.Left + child.ActualWidth > parentGrid.ActualWidth) ||
				    (border.Margin.Top + child.ActualHeight > parentGrid.ActualHeight))
				{
					Thickness leftTopMargin = border.Margin;
					border.Margin = new Thickness(Math.Min(parentGrid.ActualWidth - child.ActualWidth, Math.Max(0, border.Margin.Left)),
						Math.Min(parentGrid.ActualHeight - child.ActualHeight, Math.Max(0, border.Margin.Top)),
						0, 0);
					leftTopPoint = leftTopPoint.Shift((border.Margin.Left - leftTopMargin.Left) / size.Width,
						(border.Margin.Top - leftTopMargin.Top) / size.Height);
				}

				StatPageItemMovedInHud statPageItemMovedInHud = 
					Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>();
				statPageItemMovedInHud.Publish(new StatPageItemMovedInHudEventArgs
				{
					StatPageItemViewLogical = this,
					Delta = leftTopPoint
				});
			}
			catch (Exception g)
			{
				// A failure is only logged as a warning and no move is published.
				LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", g, null, Level.Warning);
			}
		}

		void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
		{ 
			// Events that arrive before the view is built are ignored.
			if (RootView != null)
				ShiftByMovedItem(args, RootView);
		}

		void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (HudManager.IsPopupsDisabled)
				return;

			// The popup gets a fresh context that carries only the restriction flag, so this
			// item's HUD and inner-popup settings do not pass on to it.
			StatisticsPopupService.ShowMainPopup(Player.Nickname, Player.Room, Data.GameTypeOption,
				new StatisticsViewContext() { IsRestrictionsApllied = context.IsRestrictionsApllied }, null, null);
		}
	}
}
