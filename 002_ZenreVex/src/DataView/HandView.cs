/*
 * Renders one poker hand as a WPF grid. The grid shows optional hero cards and filter group, then
 * preflop actions, then board cards, pot and actions for each street the hand reached, and a
 * bottom row with blinds, date and a marked label. The constructor stores the inputs and, with a
 * menu, wires the context menu, replay button and drag; it then calls UpdateView, which builds
 * every child from the active ConfigHandView. The mark state comes from the shared
 * markedHandsProvider and is kept in step by OnIsMarkedChanged, which adds or removes the label in
 * bottomGrid, so bottomGrid must already exist from UpdateView.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.Controls;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView
{
	public class HandView : Grid
	{
		/// <summary>
		/// Shared by every HandView and passed to WithFontOptions whenever an action text block is
		/// styled.
		/// </summary>
		public static BrushCache PositionsBrushCache = new BrushCache();
		public static Brush       SeparatorBrush = "#26ffffff".ToBrush();
		private       Hand        hand;
		private       string      playerName;
		private       string      filterGroupAbbr;
		private readonly ConfigHandView configHandView;
		private readonly bool           isMainPopUp;
		/// <summary>
		/// Local copy of the provider's mark state. It stays false for views built without a menu,
		/// so they never draw the marked label.
		/// </summary>
		private          bool           _isMarked;
		private static readonly IMarkedHandsProvider markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
		private readonly               StackPanel    actionStackPanel;
		/// <summary>
		/// Created collapsed by UpdateView and made visible only by ShowQuickNoteMenu, so that
		/// method needs UpdateView to have run first.
		/// </summary>
		private                        ContentControl popupContentControl;
		/// <summary>
		/// Created lazily by MarkedHandLabel and then reused, so the instance removed in
		/// OnIsMarkedChanged is the same one that was added.
		/// </summary>
		public                         FrameworkElement _markedHandLabel;
		/// <summary>
		/// Null until UpdateView runs; AddMarkLabelIfIsMarked and OnIsMarkedChanged add to and
		/// remove from it.
		/// </summary>
		private                        Grid             bottomGrid;

		/// <summary>
		/// Draws the hand at once. With hasMenu the view gets the mark / unmark / copy menu and can
		/// be dragged (into a note); the config preview shows a hand without them. The date is shown
		/// in the main popup's hand lists.
		/// </summary>
		public HandView(Hand hand, string playerName, FilterGroup filterGroup = null, ConfigHandView configHandView = null, bool hasMenu = true, bool isMainPopUp = true)
		{
			this.hand = hand;
			this.playerName = playerName;
			filterGroupAbbr = filterGroup?.Abbreviation;
			this.configHandView = configHandView;
			this.isMainPopUp = isMainPopUp;
			actionStackPanel = new StackPanel { Orientation = Orientation.Horizontal };
			this.AddColumns(3);

			if (hasMenu)
			{
				// The mark state is read once here; later changes arrive through the menu commands
				// and OnIsMarkedChanged.
				_isMarked = markedHandsProvider.IsHandMarked(hand);
				BuildMenu(hand);
				this.AddChild(new HandViewAutoReplayButton().AlignLeftCenter()).PreviewMouseLeftButtonUp += (s, e) => OpenReplayer();
				// Any mouse move while the left button is held starts a drag, so a plain click
				// without movement does not.
				PreviewMouseMove += (s, e) =>
				{
					if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
						OnPreviewDragInitiated(s, e);
				};
			}

			UpdateView();
		}

		/// <summary>
		/// Opens the hand in the replayer with this view's player on the bottom seat; with the hand
		/// views' AutoReplay the replay plays as soon as the window is shown.
		/// </summary>
		private void OpenReplayer()
		{
			var replayer = new ReplayerViewModel(new List<Hand> { Hand }, 0, PlayerName);
			var window = new ReplayerWindow(replayer, true);
			// The handler is attached before Show so that playback starts once the window has
			// loaded.
			if (Config.AutoReplay)
				window.Loaded += (s, e) => replayer.CurrentHand.PlayCommand.Execute(null);
			window.Show();
		}

		public Hand Hand
		{
			get => hand;
			set => hand = value;
		}

		public string PlayerName
		{
			get => playerName;
			set => playerName = value;
		}

		public string FilterGroupAbbr
		{
			get => filterGroupAbbr;
			set => filterGroupAbbr = value;
		}

		/// <summary>
		/// Falls back to the global ConfigHandView.I when the constructor got no config, as happens
		/// outside the config preview.
		/// </summary>
		private ConfigHandView Config => configHandView ?? ConfigHandView.I;

		public FrameworkElement MarkedHandLabel => _markedHandLabel ?? (_markedHandLabel = new MarkedHandLabelView());

		private void OnPreviewDragInitiated(object sender, RoutedEventArgs e)
		{
			try
			{
				var dragInfo = new DragInfo().AddData(Hand);
				// DoDragDrop runs a modal drag loop and returns after the drop; any exception is
				// logged through LogExceptionUnique and does not propagate.
				DragDrop.DoDragDrop(this, dragInfo, DragDropEffects.All);
				e.Handled = true;
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in HandView.OnPreviewDragInitiated", ex);
			}
		}

		public void UpdateView()
		{
			List<Card> heroCards = null;
			StackPanel mainStackPanel;

			Background = Config.BackgroundColor.ToBrush();
			// Null when PlayerName is null or the player is not in the hand; that skips the hero
			// cards and any group placed above or under them.
			heroCards = GetHeroCards();
			mainStackPanel = this.AddChild(new StackPanel { Orientation = Orientation.Horizontal }, 1, 0, 0, 1, 1).WithMargin(0, 8, 8, 8);
			mainStackPanel.AddChild(popupContentControl = new ContentControl { Visibility = Visibility.Collapsed }.WithMargin(4, 0, 0, 0));
			// The left-of-cards group uses the wrapping variant, which puts each space-separated
			// word on its own line.
			if (Config.IsGroupToTheLeftOfCards && FilterGroupAbbr != null)
			{
				mainStackPanel.Children.Add(CreateGroupTextBlock(true).WithMargin(4, 0, 0, 0).AlignLeftCenter());
			}
			if (Config.ShowBlindsLevelBeforeCards)
			{
				mainStackPanel.Children.Add(CreateBlindsView().WithMargin(8, 0, 0, 0).AlignLeftCenter());
			}

			if (heroCards != null)
			{
				// The group is stacked with the cards only when an abbreviation exists and an
				// above or under placement is set; otherwise the cards are added alone.
				if (FilterGroupAbbr == null || !(Config.IsGroupAboveBoardCards || Config.IsGroupUnderBoardCards))
				{
					mainStackPanel.Children.Add(CreateCardsView(heroCards).WithMargin(8, 0, 0, 0));
				}
				else if (Config.IsGroupAboveBoardCards)
				{
					mainStackPanel.Children.Add(new StackPanel().WithChildren(
						CreateGroupTextBlock().AlignLeftCenter(),
						CreateCardsView(heroCards).WithMargin(0, 8, 0, 0)
					).WithMargin(8, 0, 0, 0).AlignLeftCenter());
				}
				else if (Config.IsGroupUnderBoardCards)
				{
					mainStackPanel.Children.Add(new StackPanel().WithChildren(
						CreateCardsView(heroCards).AlignToLeft(),
						CreateGroupTextBlock().WithMargin(0, 8, 0, 0).AlignToLeft()
					).AlignLeftCenter());
				}
			}

			// Preflop actions are always drawn. Later streets rely on Streets ordering, so a hand
			// ending on the turn draws the flop and turn but not the river.
			CreateActionsOnStreet(Streets.Preflop, mainStackPanel);

			if (Hand.LastStreet >= Streets.Flop)
			{
				CreateStreet(Streets.Flop, mainStackPanel);
			}

			if (Hand.LastStreet >= Streets.Turn)
			{
				CreateStreet(Streets.Turn, mainStackPanel);
			}

			if (Hand.LastStreet >= Streets.River)
			{
				CreateStreet(Streets.River, mainStackPanel);
			}

			bottomGrid = this.AddChild(new Grid().AddColumns(2, System.Windows.GridLength.Auto, 0), 2, 0, 0, 1, 1).WithMargin(2, 0, 8, 0);

			bottomGrid.Children.Add(actionStackPanel.WithMargin(0, 0, 0, 0));
			// When blinds are already shown before the cards, only the date goes at the bottom
			// right. Otherwise blinds go there, with the date added only in the main popup.
			if (Config.ShowBlindsLevelBeforeCards)
			{
				bottomGrid.AddChild(CreateDateTextBlock().AlignRightCenter(), 1, 0, 0, 1, 1);
			}
			else
			{
				bottomGrid.AddChild(new StackPanel().AlignRightCenter().WithChildren
				(
					CreateBlindsView().AlignLeftTop(),
					isMainPopUp ? CreateDateTextBlock().AlignLeftBottom() : null
				), 1, 0, 0, 1, 1);
			}

			// Runs after bottomGrid exists, because the label is placed inside it.
			if (_isMarked)
			{
				AddMarkLabelIfIsMarked();
			}
		}

		public void CreateStreet(Streets street, StackPanel rootPanel)
		{
			// Three pot placements: above the board cards, under them, or side by side. In every
			// case the street's actions follow.
			if (Config.IsPotAboveBoardCards)
			{
				rootPanel.Children.Add(
					new StackPanel().WithChildren(CreatePotTextBlock(street).AlignToCenter(), CreateCardsView(Hand.GetCardsOnStreet(street)).WithMargin(15, 0, 0, 0).AlignLeftCenter()));
			}
			else if (Config.IsPotUnderBoardCards)
			{
				rootPanel.Children.Add(new StackPanel().WithChildren(CreateCardsView(Hand.GetCardsOnStreet(street)), CreatePotTextBlock(street).AlignToCenter())
					.WithMargin(15, 0, 0, 0)
					.AlignLeftCenter());
			}
			else
			{
				rootPanel.Children.Add(CreateCardsView(Hand.GetCardsOnStreet(street)).WithMargin(15, 0, 0, 0).AlignLeftCenter());
				rootPanel.Children.Add(CreatePotTextBlock(street).WithMargin(4, 0, 0, 0).AlignLeftCenter());
			}

			CreateActionsOnStreet(street, rootPanel);
		}

		public List<Card> GetHeroCards()
		{
			return PlayerName != null ? Hand.GetPlayer(PlayerName)?.ListCards : null;
		}

		public TextBlock CreateActionTextBlock(ActionInHand action)
		{
			// The text is the action abbreviation plus an amount, unless amounts are hidden or
			// AmountEff is not positive. The hero's actions are underlined, use the hero font size
			// and are bold only if configured.
			return new TextBlock
			{
				Text    = action.Type.ToShortAbr() + (Config.ToNotShowAmount || !(action.AmountEff > 0) ? null : GetActionAmount(action).ToString(System.Globalization.CultureInfo.InvariantCulture)),
				ToolTip = action.Nickname
			}.WithFontOptions(new FontOptions
			{
				FontSize = action.Nickname == PlayerName ? Config.HerosActionFontSize : Config.ActionFontSize,
				Foreground = GetActionForeground(action),
				IsBold = Config.IsHerosActionBold && action.Nickname == PlayerName,
				IsUnderlined = action.Nickname == PlayerName
			}, PositionsBrushCache);
		}

		public void OnIsMarkedChanged(bool isMarked)
		{
			// The early return keeps a repeated mark call from adding the label to bottomGrid a
			// second time.
			if (isMarked == _isMarked)
			{
				return;
			}

			_isMarked = isMarked;
			if (isMarked)
			{
				AddMarkLabelIfIsMarked();
			}
			else if (_markedHandLabel != null)
			{
				bottomGrid.Children.Remove(_markedHandLabel);
			}
		}

		private void AddMarkLabelIfIsMarked()
		{
			var markedHandLabel = MarkedHandLabel.AlignRightTop();
			bottomGrid.AddChild(markedHandLabel, 0, 0, 2, 2, 1);
		}

		public double GetActionAmount(ActionInHand action)
		{
			// Values under 5 keep two decimals and larger ones are rounded to whole numbers, e.g.
			// 3.456 gives 3.46 and 12.6 gives 13. Math.Round rounds midpoints to even, so 12.5
			// gives 12.
			if (Config.AmountInBB)
			{
				if (action.AmountEffInBB < 5)
				{
					return Math.Round(action.AmountEffInBB, 2);
				}

				return Math.Round(action.AmountEffInBB);
			}

			if (action.AmountEff < 5)
			{
				return Math.Round(action.AmountEff, 2);
			}

			return Math.Round(action.AmountEff);
		}

		public string GetActionForeground(ActionInHand action)
		{
			// The colour depends on the acting player's seat position, looked up by the action's
			// nickname.
			return Config.GetActionForeground(Hand.GetPlayer(action.Nickname).Position);
		}

		public FrameworkElement CreateCardsView(List<Card> cards)
		{
			return new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(cards.Select(CreateCardView).ToArray());
		}

		private CardView CreateCardView(Card card)
		{
			return new CardView(card).WithMargin(Config.CardLeftMargin, 0, 0, 0);
		}

		public TextBlock CreatePotTextBlock(Streets street)
		{
			// Uses the pot at the start of the street, rounded to a whole number in BB or in
			// chips. A near-zero pot yields empty text, and with IsPotInScopes a pot of 12 shows
			// as "(12)".
			var pot = Config.AmountInBB ? Math.Round(Hand.GetStreetData(street).InitialPotInBB) : Math.Round(Hand.GetStreetData(street).InitialPot);
			return new TextBlock
			{
				Text = pot.IsAlmostZero() ? null : Config.IsPotInScopes ? $"({pot})" : pot.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}.WithFontOptions(new FontOptions { FontSize = Config.PotFontSize, Foreground = Config.PotColor });
		}

		public TextBlock CreateGroupTextBlock(bool isWrapping = false)
		{
			// With wrapping, the abbreviation is split on spaces and rejoined with newlines, so "A
			// B" becomes two lines.
			return new TextBlock
			{
				Text = isWrapping ? FilterGroupAbbr.Split(' ').AggregateToStr("\n") : FilterGroupAbbr,
				TextWrapping = isWrapping ? TextWrapping.Wrap : TextWrapping.NoWrap
			}.WithFontOptions(new FontOptions { FontSize = Config.GroupFontSize, Foreground = Config.GroupColor });
		}

		public FrameworkElement CreateActionsOnStreet(Streets street, StackPanel parentPanel)
		{
			List<ActionInHand>     actions;
			var streetData = Hand.GetStreetData(street);
			// Preflop posts are dropped, so blinds and antes do not show as actions.
			actions = street == Streets.Preflop ? streetData.Actions.Where(x => x.Type != ActionTypes.Post).ToList() : streetData.Actions;

			if (Config.IsAllActionInOneRow)
			{
				var allActionsRow = new StackPanel { Orientation = Orientation.Horizontal }.AlignLeftCenter();
				parentPanel.Children.Add(allActionsRow);

				for (var i = 0; i < actions.Count; i++)
				{
					// The first action gets a 15 left margin to separate it from the cards, and
					// each later action gets 4.
					allActionsRow.Children.Add(CreateActionTextBlock(actions[i]).WithMargin(i == 0 ? 15 : 4, 0, 0, 0));
				}

				return allActionsRow;
			}

			if (Config.IsEveryActionInOneRow)
			{
				var everyActionPanel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);
				parentPanel.Children.Add(everyActionPanel);

				for (var i = 0; i < actions.Count; i++)
				{
					everyActionPanel.Children.Add(CreateActionTextBlock(actions[i]));
				}

				return everyActionPanel;
			}

			// Names seen in the current row; a repeated name starts a new row, so each row holds
			// at most one action per player.
			var totalActionsNicknameList = new List<string>();
			var actionRootPanel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);
			parentPanel.Children.Add(actionRootPanel);
			var actionRow = new StackPanel { Orientation = Orientation.Horizontal };
			actionRootPanel.Children.Add(actionRow);

			foreach (var action in actions)
			{
				// Example: A raises, B raises, A calls gives row one [A, B] and row two [A].
				if (totalActionsNicknameList.Contains(action.Nickname))
				{
					totalActionsNicknameList.Clear();
					actionRow = new StackPanel { Orientation = Orientation.Horizontal };
					actionRootPanel.Children.Add(actionRow);
				}

				totalActionsNicknameList.Add(action.Nickname);
				actionRow.Children.Add(CreateActionTextBlock(action).WithMargin(actionRow.Children.Count == 0 ? 0 : 4, 0, 0, 0).AlignLeftCenter());
			}

			return actionRootPanel;
		}

		public TextBlock CreateDateTextBlock()
		{
			return new TextBlock
			{
				Text = Hand.DatePlayed.GetDaysString()
			}.WithFontOptions(new FontOptions { FontSize = Config.InfoFontSize, Foreground = Config.InfoColor });
		}

		public FrameworkElement CreateBlindsView()
		{
			string blindsText = null;
			if (Hand.IsTourney)
			{
				// Tournament blinds: a BB above 1 is cast to int and formatted with
				// BigNumberHelper, otherwise printed as is. An ante is appended if enabled, with
				// two decimals below 10.
				blindsText = (Hand.BBAmount > 1 ? BigNumberHelper.GetFormatted((int)Hand.BBAmount) : Hand.BBAmount.ToString(System.Globalization.CultureInfo.InvariantCulture)) +
				             (Config.ShowAnte && Hand.Ante > 0 ? " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante)) : null);
			}
			else
			{
				// The checks run in this order, so a limit hand gets "lim" even if IsOmaha is also
				// true.
				var blindsType = Hand.IsLimit ? "lim"
					: Hand.IsOmaha ? "om"
					: Hand.IsPotLimit ? "pl"
					: "nl";

				// The BB is scaled by 100 and truncated to int before formatting, e.g. BBAmount
				// 0.5 passes 50.
				blindsText = blindsType + BigNumberHelper.GetFormatted((int)(Hand.BBAmount * 100));

				if (Hand.IsCap)
				{
					blindsText += "C";
				}

				if (Config.ShowAnte && Hand.Ante > 0)
				{
					blindsText += " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
				}
			}

			return new TextBlock
			{
				Text = blindsText,
				TextWrapping = TextWrapping.Wrap
			}.WithFontOptions(new FontOptions { FontSize = Config.InfoFontSize, Foreground = Config.InfoColor });
		}

		public void ShowSeparator()
		{
			// Adds a one-pixel top-aligned line in SeparatorBrush.
			this.AddChild(new Separator
			{
				Background = SeparatorBrush,
				VerticalAlignment = VerticalAlignment.Top,
				Height = 1
			}, 0, 0, 0, 20, 20);
		}

		public void ShowQuickNoteMenu(IEnumerable<NoteGroup> noteGroups, NicknameRoom player)
		{
			// A null or empty group list leaves the popup control collapsed.
			if (noteGroups != null && noteGroups.Any())
			{
				var quickNoteMenu = new QuickNoteMenu(noteGroups, player, hand)
				{
					RootHeader = new TextBlock { FontSize = 12, Foreground = Brushes.White, Text = "N" },
					Style = (Style)Application.Current.FindResource("QuickNoteMenuStyle")
				}.AlignToCenter();
				popupContentControl.Content = quickNoteMenu;
				popupContentControl.Visibility = Visibility.Visible;
			}
		}

		private void BuildMenu(Hand hand)
		{
			ContextMenu = new ContextMenu();

			// Copies only when HH is set; clipboard failures are logged instead of thrown.
			MenuItem hhMenu = new MenuItem { Header = Properties.MainWindow.CopyHandHistory, Command = new RelayCommand(() =>
			{
				if (hand.HH != null)
				{
					try
					{
						Clipboard.SetText(hand.HHString);
					}
					catch (Exception e)
					{
						LogSessions.Main.LogExceptionUnique("in BuildMenu.CopyHh", e);
					}
				}
			}) };

			var markMenu = new MenuItem { Header = Properties.MainWindow.MarkHand, Command = new RelayCommand(() =>
			{
				markedHandsProvider.Mark(hand);
				// The provider is updated first, then the view adds its label.
				OnIsMarkedChanged(true);
			}, () => !markedHandsProvider.IsHandMarked(hand)) };
			CollapseOnDisabled.SetEnable(markMenu, true);

			var unmarkMenu = new MenuItem { Header = Properties.MainWindow.UnmarkHand, Command = new RelayCommand(() =>
			{
				markedHandsProvider.Unmark(hand);
				OnIsMarkedChanged(false);
			}, () => markedHandsProvider.IsHandMarked(hand)) };
			CollapseOnDisabled.SetEnable(unmarkMenu, true);

			ContextMenu.Items.Add(markMenu);
			ContextMenu.Items.Add(unmarkMenu);
			ContextMenu.Items.Add(hhMenu);
		}
	}
}
