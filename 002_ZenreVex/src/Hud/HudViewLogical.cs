/*
 * Builds and keeps up to date the HUD overlay for one poker table. The constructor reads each
 * seated player's statistics and notes, adds a positioned item for every stat page item whose
 * display options the hand hits, and adds the HUD menu. Update is called with each new hand state.
 * It compares each player's dynamic display data with the previous state, then removes or adds
 * items through OnDynamicDisplayDataChanged and hides folded players' items. OnTableSizeChanged
 * moves every child using the position keys stored on it. All of these share the current and
 * previous HudData, Offset and the Children list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public partial class HudViewLogical : GridLogical
	{
		/// <summary>
		/// Both providers are fetched from Workflow once in the constructor and reused by GetSVD
		/// and OnDynamicDisplayDataChanged.
		/// </summary>
		private IPlayerStatisticsDataProvider _playerStatisticsProvider;
		private PlayerNotesProvider _playerNotesProvider;

		/// <summary>
		/// Handed to every item through _statView; Update publishes each changed dynamic display
		/// data here after adjusting the item set.
		/// </summary>
		public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;

		/// <summary>
		/// Seat shift that puts the player on the preferred seat at that seat. Example: preferred
		/// seat 1 and that player on seat 4 give Offset 3, so seat 2 maps to -1 and wraps to 5 on a
		/// six-seat table.
		/// </summary>
		public int Offset;

		private List<NoteGroup> _noteGroups;
		private StatisticsViewContext _statView;
		private HudData _hudData;
		/// <summary>
		/// Holds the state seen before the latest Update so that dynamic display data can be
		/// compared player by player.
		/// </summary>
		private HudData _prevHudData;
		private readonly Size _hudAreaSize;
		private readonly Size _tableWindowAreaSize;
		private readonly Size _initialTableSize;
		private SessionAdvanced Session;

		/// <summary>
		/// The HUD of one table for one state of a hand: the items of the HUD profile for each
		/// player whose display options the hand hits, placed at the player's seat (turned so that
		/// the player on the preferred seat sits there) plus the saved moves, and the HUD menu.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HudViewLogical(HudData hudData, Size hudAreaSize, Size tableWindowAreaSize, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
		{
			// Uses the table manager's own log session when there is one, otherwise the shared HUD
			// session.
			Session = hudData.TableHudManager?.Log ?? LogSessions.Hud;
			_hudData = hudData;
			_prevHudData = hudData;
			_hudAreaSize = hudAreaSize;
			_tableWindowAreaSize = tableWindowAreaSize;
			// The gap around the table on each side.
			_initialTableSize = new Size((hudAreaSize.Width - tableWindowAreaSize.Width) / 2, (hudAreaSize.Height - tableWindowAreaSize.Height) / 2);
			_playerStatisticsProvider = Workflow.Get<IPlayerStatisticsDataProvider>();
			_playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
			// Note groups come from the HUD popup and the main popup. Union drops containers that
			// appear in both, as their equality defines it.
			_noteGroups = hudData.HudProfile.Popup.GetAllNotesContainers()
				.Union(hudData.MainPopupProfile?.Popup.GetAllNotesContainers() ?? new List<NotesContainer>())
				.Select(x => new NoteGroup { Id = x.Id, Title = x.NoteGroupTitle })
				.ToList();
			DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();
			_statView = new StatisticsViewContext
			{
				IsHud = true,
				IsReplayer = hudData.HandSource == HandSources.Replayer,
				IsEditorsPreview = hudData.IsEditorsPreview,
				HudProfile = hudData.HudProfile,
				PopupProfile = hudData.MainPopupProfile,
				NoteGroups = _noteGroups,
				TableHudManager = hudData.TableHudManager,
				DisplayDataEventAggregator = DisplayDataChangedEventAggregator
			};

			var hand = hudData.Hand;
			// With no seat options for the room, the preferred seat is 0 and Offset stays 0, so no
			// rotation happens.
			var preferredSeat = ConfigRooms.I.GetRoomOptions(hand.Room)?.SeatOptions?.Count > 0
				? ConfigRooms.I.GetRoomOptions(hand.Room).GetPreferedSeat(hand.TableSize)
				: 0;
			Offset = preferredSeat > 0 && hudData.PlayerOnPrefferedSeat != null ? hudData.PlayerOnPrefferedSeat.SeatNmb - preferredSeat : 0;

			foreach (var player in hand.Players)
			{
				var svd = GetSVD(player, hudData);
				foreach (var statPageItem in hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems))
				{
					var displayOptions = statPageItem.DisplayOptions;
					// Items without display options always show. On the initial hand state only
					// the hand-start check runs. Later states need both the initial and the
					// dynamic options to hit. A missing content filter id counts as 0.
					var hits = displayOptions == null
					           || (hudData.IsInitialHandState
						           ? DisplayOptionsHelper.HitsOnHandStart(hand, player, hudData.PlayerOnPrefferedSeat, displayOptions, svd.HandsCount, !player.IsReg, svd.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
						           : DisplayOptionsHelper.HitsInitialOptions(hand, player, hudData.PlayerOnPrefferedSeat, displayOptions, svd.HandsCount, !player.IsReg, svd.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
						             && DisplayOptionsHelper.HitsDynamicOptions(displayOptions, svd.PlayerDynamicDisplayData));
					if (hits)
						CreateNewStatPageItem(statPageItem, player, hudData, svd, _statView);
				}
			}

			// The menu's delta params use seat 0 and an empty id. This keeps its position key
			// apart from seat items, whose seats after wrapping run from 1 to the table size.
			var hudMenuDeltaParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, _statView.IsReplayer);
			var menuPosition = HudDeltaHelper.GetPosition(hudMenuDeltaParams, tableWindowAreaSize, _initialTableSize);
			AddLogicalChild(new HudMenuLogical
			{
				GameType = hudData.GameTypeOption,
				HudProfileId = hudData.HudProfile.Id,
				ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
				HudDeltaParams = hudMenuDeltaParams,
				TableHwnd = hudData.TableHwnd,
				IsReplayer = _statView.IsReplayer
			}.WithMargin(menuPosition.X, menuPosition.Y).AlignTopLeft());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<HudViewLogical> InitAsync(HudData hudData, Size hudAreaSize, Size tableWindowAreaSize, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
		{
			// Runs the whole constructor through Task.Factory.StartNew so the caller awaits it
			// instead of blocking on the data lookups.
			var HudView = await Task.Factory.StartNew(() => new HudViewLogical(hudData, hudAreaSize, tableWindowAreaSize, iSwitchProfileDialogObserver));
			return HudView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(HudData hudData)
		{
			// Every exception is caught below, so the LeaveMethod at the end always pairs with
			// this EnterMethod.
			Session.EnterMethod("HudViewLogical.Update");
			try
			{
				_prevHudData = _hudData;
				_hudData = hudData;

				_hudData.LogPlayerDynamicDisplayDatas(Session);

				foreach (var displayData in _hudData.PlayerDynamicDisplayDatas)
				{
					// After an initial hand state there is no baseline, so every player's data
					// counts as changed.
					var prevDisplayData = _prevHudData.IsInitialHandState ? null : _prevHudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => Equals(x.Player, displayData.Player));
					// While restrictions are applied, dynamic changes are neither handled nor
					// published, but the fold hiding below still runs.
					if (!_statView.IsRestrictionsApllied)
					{
						if (prevDisplayData == null || !displayData.Equals(prevDisplayData))
						{
							OnDynamicDisplayDataChanged(displayData);
							DisplayDataChangedEventAggregator.Publish(displayData);
						}
					}

					// if player folded during the hand
					if ((displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded)
					    || (displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_statView.IsReplayer))
					{
						// A snapshot is needed because items are removed from Children inside the
						// loop.
						var visibleStats = Children.OfType<StatPageItemViewLogical>()
													.Where(x => Equals(x.Player, displayData.Player))
													.ToList();
						foreach (var visibleStat in visibleStats)
						{
							if (visibleStat.FirstChild is StatsTableViewLogical statsTable)
							{
								// A stats table with nothing left to show after a fold is removed.
								// Otherwise it stays and switches to its folded display. Non-table
								// items are always removed.
								if (!statsTable.HasCellsToShowAfterFold())
								{
									Children.Remove(visibleStat);
									continue;
								}

								statsTable.OnPlayerFolded();
							}
							else
							{
								Children.Remove(visibleStat);
								continue;
							}
						}

						if (visibleStats.Count > 0)
						{
							// Set whenever the player had items, even if all of them were kept.
							RequiresUpdate = true;
						}
					}
				}

				LogStatsRelatedDebug();
			}
			catch (Exception e)
			{
				// Logged to the shared HUD session rather than Session, and the method then
				// carries on to LeaveMethod.
				LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", e);
			}
			Session.LeaveMethod("HudViewLogical.Update");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StatisticsViewData GetSVD(PlayerInHand player, HudData hudData)
		{
			// Statistics and notes are keyed by nickname together with the room.
			var nickname = player.Nickname.ToNicknameRoom(hudData.Hand.Room);
			var psd = _playerStatisticsProvider.GetPsd(nickname);

			return new StatisticsViewData
			{
				Psd = psd,
				HandsCount = psd.GetHandsCount(hudData.Hand.GameTypeOption.Id),
				GameTypeStatData = psd.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),
				CurrentHand = hudData.Hand,
				GameTypeOption = hudData.Hand.GameTypeOption,
				NoteGroups = _noteGroups,
				PlayerNotes = _playerNotesProvider.GetNotes(nickname),
				FilterIdsWithNotes = _playerNotesProvider.GetNotes(nickname).GetFilterIdsWithNotes(),
				PlayerInHand = player,
				PlayerDynamicDisplayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Point CreateNewStatPageItem(StatPageItem statPageItem, PlayerInHand playerInHand, HudData hudData, StatisticsViewData svd, StatisticsViewContext statViewData)
		{
			// Rotates the seat by Offset and wraps it back into 1..TableSize. Only one wrap is
			// applied, so this assumes the shift is smaller than the table size.
			var playerSeat = playerInHand.SeatNmb - Offset;
			if (playerSeat > hudData.Hand.TableSize)
			{
				playerSeat -= hudData.Hand.TableSize;
			}
			else if (playerSeat <= 0)
			{
				playerSeat += hudData.Hand.TableSize;
			}

			var hudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType, playerSeat, statPageItem.IdInPage, _statView.IsReplayer);

			// The position depends on room, table size, game type, rotated seat and the item's id
			// in its page, and is stored in hudDeltaParams for later resizes.
			var pos = HudDeltaHelper.GetPosition(hudDeltaParams, _tableWindowAreaSize, _initialTableSize);
			var item = new StatPageItemViewLogical(statPageItem, svd, statViewData, hudDeltaParams).WithMargin(pos.X, pos.Y).AlignTopLeft();
			AddLogicalChild(item);
			return pos;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
		{
			// Drops this player's items whose dynamic options no longer hit. Items without display
			// options are never removed here.
			var notHitItems = Children.OfType<StatPageItemViewLogical>()
										.Where(stat => Equals(stat.Player, displayData.Player)
													&& stat.StatPageItem.DisplayOptions != null
													&& !DisplayOptionsHelper.HitsDynamicOptions(stat.StatPageItem.DisplayOptions, displayData))
										.Cast<FrameworkElementLogical>()
										.ToList();
			notHitItems.ForEach(RemoveAndMarkInvisible);
			if (notHitItems.Count > 0)
			{
				RequiresUpdate = true;
			}

			// For the configured hero, only the removal above applies and no items are added.
			var playerInHand = _hudData.Hand.GetPlayer(displayData.Player.Nickname);

			if (_hudData.Hand.HeroPlayerByConfig != null && _hudData.Hand.HeroPlayerByConfig == playerInHand)
			{
				return;
			}

			var playerStatisticsData = _playerStatisticsProvider.GetPsd(displayData.Player);
			// A player without statistics counts as 0 hands with no game type data.
			var handsCount           = playerStatisticsData?.GetHandsCount(_hudData.Hand.GameTypeOption.Id) ?? 0;
			var gameTypeStatData     = playerStatisticsData?.GetGameTypeDataFull(_hudData.Hand.GameTypeOption.Id);

			var statPageItems = _hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).Where(
				y =>
				{
					var displayOptions = y.DisplayOptions;
					// Only options that can miss at hand start but hit after an action qualify. In
					// the replayer, options with HideWhenPlayerFolded also qualify, and so do
					// other options when fold hiding is on and the player has not folded.
					var mayHitNow = displayOptions != null
					                && (displayOptions.CanMissOnStartButHitOnAction()
					                    || (_statView.IsReplayer
					                        && (displayOptions.HideWhenPlayerFolded
					                            || (ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))));

					// A qualifying item also needs both the dynamic and the initial options to
					// hit. In the replayer, items without options come back while the player has
					// not folded and fold hiding is on.
					var hits = (mayHitNow
					            && DisplayOptionsHelper.HitsDynamicOptions(displayOptions, displayData)
					            && DisplayOptionsHelper.HitsInitialOptions(_hudData.Hand, playerInHand, _hudData.PlayerOnPrefferedSeat, displayOptions, handsCount, !playerInHand.IsReg, gameTypeStatData, y.ContentFilterId ?? 0))
					           || (_statView.IsReplayer && displayOptions == null && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded);

					// Skips items already shown for this player with the same id in page, so
					// repeated updates never add duplicates.
					return hits
					       && !Children.OfType<StatPageItemViewLogical>().Any(stat => stat.StatPageItem.IdInPage == y.IdInPage && stat.Player.Equals(displayData.Player));
				});

			foreach (var statPageItem in statPageItems)
			{
				// Builds fresh view data so the new item sees the current hand state.
				CreateNewStatPageItem(statPageItem, playerInHand, _hudData, GetSVD(playerInHand, _hudData), _statView);
				RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
		{
			// Looks only at the direct children of each stat page item.
			return Children.OfType<StatPageItemViewLogical>().SelectMany(x => x.Children).OfType<StatsTableViewLogical>().FirstOrDefault(x => x.StatTable == statsTable);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTableSizeChanged(Size newTableSize)
		{
			try
			{
				// Children that are neither items nor the menu are placed at 0,0.
				foreach (var child in Children)
				{
					Point pos = new Point();
					if (child is StatPageItemViewLogical statPageItem)
					{
						pos = HudDeltaHelper.GetPosition(statPageItem.HudDeltaParams, newTableSize, _initialTableSize);
					}
					else if (child is HudMenuLogical hudMenu)
					{
						pos = HudDeltaHelper.GetPosition(hudMenu.HudDeltaParams, newTableSize, _initialTableSize);
					}

					child.Margin = new Thickness(pos.X, pos.Y, 0.0, 0.0);
					// The built view's margin is copied as well, so the on-screen element moves
					// without a rebuild.
					child.RootView.Margin = child.Margin;
				}
			}
			catch (NullReferenceException ex)
			{
				// Only null references are caught and logged; other exceptions reach the caller.
				LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			var control = base.GetRootView();
			// Keeps item edges on whole device pixels so the overlay text does not blur.
			control.SnapsToDevicePixels = true;
			return control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogStatsRelatedDebug()
		{
			// Everything below only builds log output, and it is skipped unless the session is
			// logging.
			if (Session.IsOn())
			{
				var dictionary = new Dictionary<string, List<StatPageItemViewLogical>>();
				foreach (var statPageItemViewLogical in Children.OfType<StatPageItemViewLogical>())
				{
					// Groups visible items by nickname so each player gets one inspector group.
					dictionary.AddOrAddToList(statPageItemViewLogical.Player.Nickname, statPageItemViewLogical);
				}

				var inspectorViewerContext = new InspectorViewerContext();
				foreach (var keyValuePair in dictionary)
				{
					inspectorViewerContext.StartGroup(keyValuePair.Key);
					foreach (var statPageItemViewLogical2 in keyValuePair.Value)
					{
						inspectorViewerContext.AppendKeyValue(statPageItemViewLogical2.StatPageItem.IdInPage.ToString(),
						                                      String.Format("Position = {0}, Content = {1}", statPageItemViewLogical2.Margin, statPageItemViewLogical2.StatPageItem.Content));
					}
				}

				Session.LogCustomContext("Visible StatPageItems", LogEntryType.Text, inspectorViewerContext);


				_hudData.Hand.Players.ForEach(player =>
				{
					using (var dataViewerContext = new DataViewerContext())
					{
						foreach (var statPageItemViewLogical3 in Children.OfType<StatPageItemViewLogical>().Where(stat => stat.Player.Nickname == player.Nickname && stat.StatPageItem.Content is StatsTable))
						{
							dataViewerContext.AppendLine("*****" + statPageItemViewLogical3.StatPageItem.IdInPage + "*******");
							// Assumes an item whose content is a StatsTable has a
							// StatsTableViewLogical as its first child.
							dataViewerContext.AppendText(((StatsTableViewLogical)statPageItemViewLogical3.FirstChild).GetCellsString());
							dataViewerContext.AppendLine(" ");
							dataViewerContext.AppendLine(" ");
						}

						Session.LogCustomContext("VisibleStatsTables[" + player.Nickname + "]", LogEntryType.Text, dataViewerContext);
					}
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveAndMarkInvisible(FrameworkElementLogical visibleStat)
		{
			Children.Remove(visibleStat);
			// Flags the removed item so code holding a reference to it can tell it is no longer
			// shown.
			visibleStat.IsRemovedFromVisualTree = true;
		}
	}
}
