using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

#pragma warning disable 649

namespace ZenreVex.DataView
{
	/// <summary>
	/// Represents container for hands
	/// </summary>
	public class HandsContainerViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData statisticsViewData;
		private readonly StatisticsViewContext statisticsContext;

		/// <summary>
		/// Size of hand views
		/// </summary>
		private readonly System.Windows.Size handsViewSize;

		/// <summary>
		/// Current filter
		/// </summary>
		private Filter filter;

		/// <summary>
		/// Is any data of current card displayed.
		/// </summary>
		private bool isAnyCardDisplayed;

		/// <summary>
		/// Is postflop diagram displayed.
		/// </summary>
		private bool isPostflopCellContentDisplayed;

		/// <summary>
		/// Hands Ids of the newly added hands.
		/// </summary>
		private readonly List<int> newlyAddedHandsIds;

		/// <summary>
		/// Shows the hands of the statistic's diagrams at most handsViewSize large; the list gets
		/// the new hands when the player's statistics of the shown filter change.
		/// </summary>
		public HandsContainerViewLogical(StatisticsViewData statisticsViewData, StatisticsViewContext statisticsContext, System.Windows.Size handsViewSize)
		{
			this.statisticsViewData = statisticsViewData;
			this.statisticsContext = statisticsContext;
			this.handsViewSize = handsViewSize;
			this.newlyAddedHandsIds = new List<int>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public void OnFilterStatDataChanged() // Do not remove, it's important
		{
			if (this.filter == null)
				return;

			int? lastHandId;
			// An empty hands collection, like missing data objects, gives no last hand id.
			if (!this.filter.IsPreflopFilter())
			{
				// Postflop filter: the hands come from the postflop diagram
				lastHandId = this.statisticsViewData.StatData?.PostflopDiagramData?.HandsIds?.Select(x => (int?)x.HandId).LastOrDefault();
			}
			else
			{
				// Preflop filter: the hands come from the preflop cells
				lastHandId = this.statisticsViewData.StatData?.PreflopDiagramData?.PreflopCellDatas?.Select(x => (int?)x.HandId).LastOrDefault();
			}

			// Nothing is queued and no update is requested when no stat data or hand list is
			// present.
			if (lastHandId != null)
			{
				this.newlyAddedHandsIds.Add(lastHandId.Value);

				// So we have a list of new hands. We need to update the card view
				this.RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			// The root view is always a ScrollViewer wrapping a HandListView, the shape
			// GetRootView builds; any other shape fails the cast here.
			HandListView handListView = rootView.Cast<ScrollViewer>().Content.Cast<HandListView>();

			// Hands already in the list are skipped, so an id queued twice before an update is
			// inserted at most once.
			var hands = this.newlyAddedHandsIds
				.Where(x => !handListView.ShownHandsIds.Contains(x))
				.ToHandsFromDatabase(true, true); // hand databases ids

			foreach (var hand in hands)
			{
				FilterGroup filterGroup;
				if (!this.filter.IsPreflopFilter())
				{
					// Last matching entry wins when a hand id appears in several filter groups;
					// GetRootView takes the first, so the two views can tag the same hand
					// differently.
					filterGroup = this
						.statisticsViewData.StatData?
						.PostflopDiagramData.HandsIds?
						.Last(x => x.HandId == hand.IdInDatabase)
						.FilterGroupId
						.Cast<int>()
						.GetEntity<FilterGroup>();
				}
				else
				{
					// Preflop hands have no filter group, matching the null group passed in
					// GetRootView.
					filterGroup = null;
				}

				// Each hand goes in at index 0, so the newest hand ends up at the top; with
				// several pending hands, the last one in the query order ends up first.
				handListView.InsertHandInvoke(0, hand, this.statisticsViewData.Nickname, filterGroup, this.statisticsContext.NoteGroups, 0);
			}

			// The queue is emptied only after every insert, so the same ids are not inserted again
			// on the next update.
			this.newlyAddedHandsIds.Clear();
			return handListView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public override FrameworkElement GetRootView()
		{
			HandListView handListView = null;

			// Preflop has the priority
			if (this.statisticsViewData.StatData != null && this.filter != null)
			{
				// Card data takes priority: the postflop branch runs only when no card is
				// displayed.
				if (this.isAnyCardDisplayed && this.statisticsViewData.StatData.PreflopDiagramData != null)
				{
					var handsDataMemoryLight = this.statisticsViewData.StatData;

					// It's a hand statistics
					handListView = new HandListView(handsDataMemoryLight?.PreflopDiagramData.GetHandsIdsAll(this.isPostflopCellContentDisplayed).ToHandsFromDatabase(true, true), // Retrieve all hands associated with card
						this.statisticsViewData.Nickname, null, // hand statistics  doesn't have group filter
						this.statisticsContext.NoteGroups, 0);
				}
				else if (!this.isAnyCardDisplayed && this.statisticsViewData.StatData.PostflopDiagramData != null)
				{
					// It's just a usual statistics, or filter statistics
					if (this.statisticsViewData.StatData.PostflopDiagramData.HandsIds != null)
						handListView = new HandListView(
							this.statisticsViewData.StatData.PostflopDiagramData
								.HandsIds.Select(x => x.HandId).Distinct()
								.ToHandsFromDatabase(true, true)
								.Select(hand => new HandViewData(hand, this.statisticsViewData.Nickname,
									this.statisticsViewData.StatData.PostflopDiagramData.HandsIds.First(x => x.HandId == hand.IdInDatabase).FilterGroupId.GetEntity<FilterGroup>())),
							this.statisticsContext.NoteGroups, 0);
				}
			}

			// An empty HandListView is used when there is no data or no filter, so a scroll viewer
			// is always returned.
			var handListViewScrollViewer = this.SetProperties((handListView ?? new HandListView()).PackedIntoDarkScrollViewer(false));

			// The size limits make the scroll viewer scroll instead of growing past the configured
			// hand view size.
			handListViewScrollViewer.MaxWidth = this.handsViewSize.Width;
			handListViewScrollViewer.MaxHeight = this.handsViewSize.Height;

			return handListViewScrollViewer;
		}
	}

	/// <summary>
	/// Represents a text view
	/// </summary>
	public class BadgeViewLogical : FrameworkElementLogical
	{
		private readonly Badge logicalBadge;

		/// <summary>
		/// Cached images
		/// </summary>
		public static ImageCache ImageCache = Workflow.Get<ImageCache>();

		public BadgeViewLogical(Badge logicalBadge)
		{
			this.logicalBadge = logicalBadge;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public override FrameworkElement GetRootView()
		{
			if (this.logicalBadge.IsText)
			{
				return new Border
				{
					Child = new TextBlock
					{
						Text = this.logicalBadge.Text,
					}.WithFontOptions(this.logicalBadge.FontOptions),
					Background = this.logicalBadge.Background.ToBrush()
				}.WithBorderOptions(this.logicalBadge.Border);
			}
			else
			{
				// Image badges get a square frame of the configured size even when the image file
				// is missing.
				var badgesPanel = new Border().WithBorderOptions(this.logicalBadge.Border);
				badgesPanel.Height = ConfigDataViewGeneral.I.BadgesSize;
				badgesPanel.Width = ConfigDataViewGeneral.I.BadgesSize;

				Image badgeImage;
				// A missing image file leaves the frame empty, showing only background and
				// tooltip, instead of failing in BitmapImage.
				if (this.logicalBadge.ImageFileName != null && File.Exists(this.logicalBadge.ImageFilePath))
				{
					badgeImage = new Image();
					badgeImage.Source = new BitmapImage(new Uri(this.logicalBadge.ImageFilePath));
				}
				else
					badgeImage = null;
				
				badgesPanel.Child = badgeImage;
				badgesPanel.Background = this.logicalBadge.Background.ToBrush();
				badgesPanel.ToolTip = this.logicalBadge.Name;
				return badgesPanel;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public override string ToString()
		{
			// The null-conditional keeps ToString from throwing when no badge is set.
			return $"[B: {this.logicalBadge?.Name}]";
		}
	}

	/// <summary>
	/// Represents cell content view
	/// </summary>
	public class BadgeCellContentViewLogical : FrameworkElementLogical
	{
		/// <summary>
		/// The cell badge
		/// </summary>
		private readonly BadgeCellContent cellBadge;

		/// <summary>
		/// Database badge phases cache
		/// </summary>
		private static BadgesCache badgesDatabaseCache = Workflow.Get<BadgesCache>();

		/// <summary>
		/// Is this badge should be displayed.
		/// </summary>
		public bool IsVisible;

		/// <summary>
		/// Visible while the badge is active for the player in the game type; the badge events of
		/// the view context switch it on and off.
		/// </summary>
		public BadgeCellContentViewLogical(BadgeCellContent cellBadge, NicknameRoom player, GameTypeOption gameType, StatisticsViewContext context, StatisticsViewData data)
		{
			this.cellBadge = cellBadge;
			int badgeId = cellBadge.Badge?.Id ?? 0;
			this.IsVisible = gameType != null && badgesDatabaseCache != null && badgesDatabaseCache.IsBadgeActive(badgeId, player, gameType.Id);
			context.BadgeActivatedEventAggregator?.Subscribe(badgeId, player, gameType?.GameType, OnBadgeActivated);
			context.BadgeDeactivatedEventAggregator?.Subscribe(badgeId, player, gameType?.GameType, OnBadgeDeactivated);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public void OnBadgeDeactivated() // Do not remove, it's important
		{
			// Repeated deactivation requests no redraw.
			if (!this.IsVisible)
				return;

			// Hide it
			this.IsVisible = false;

			// Update UI
			this.RequiresUpdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public void OnBadgeActivated() // Do not remove, it's important
		{
			// Repeated activation requests no redraw.
			if (this.IsVisible)
				return;

			// This badge is visible now
			this.IsVisible = true;
			
			// Update UI
			this.RequiresUpdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // Do not remove, it's important
		public override FrameworkElement GetRootView()
		{
			// If this badge is invisible - display nothing for the badge
			if (this.IsVisible)
				return this.SetProperties(new BadgeViewLogical(this.cellBadge.Badge).GetRootView());
			else
				return new FrameworkElement {Visibility = Visibility.Hidden};
		}
	}
}
