/*
 * Keeps, for each player and game type, the list of badge ids that are currently active, with the
 * lists loaded by BadgesLoader through the KeyValueCache base. When a player's statistics change,
 * UpdateActiveBadges re-evaluates only the badges whose expression uses a changed filter. It then
 * adds or removes ids in the cached lists in place and publishes an activation or deactivation
 * event for each change. Creating, saving or deleting any badge, or starting a manual import,
 * empties the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Expression;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class BadgesCache : KeyValueCache<PlayerGameTypeId, List<int>>
	{
		/// <summary>
		/// These are static, so every instance shares them; they are set once by the static
		/// constructor.
		/// </summary>
		static Repository<Badge> badgeRepository;
		static PlayerBadgeActivated badgeActivated;
		static PlayerBadgeDeactivated badgeDeactivated;

		public BadgesCache() : base(new BadgesLoader())
		{
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Badge>>().Subscribe(OnEntityRemoved, true);
			Workflow.EventAggregator.GetEvent<MultiEntityCreated<Badge>>().Subscribe(OnEntityAdded, true);
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<Badge>>().Subscribe(OnEntityEdited, true);
			Workflow.EventAggregator.GetEvent<Import.ManualImportStarted>().Subscribe(OnImportStarted, true);
		}

		static BadgesCache()
		{
			badgeRepository = Workflow.Get<Repository<Badge>>();
			badgeActivated = Workflow.EventAggregator.GetEvent<PlayerBadgeActivated>();
			badgeDeactivated = Workflow.EventAggregator.GetEvent<PlayerBadgeDeactivated>();
		}

		public bool IsBadgeActive(int badgeId, NicknameRoom player, int gameTypeId)
		{
			PlayerGameTypeId playerGtId = new PlayerGameTypeId() { Player = player, GameTypeId = gameTypeId };
			// Returns false when GetItem yields no list for this player and game type, or when the
			// id is not in that list.
			return GetItem(playerGtId)?.Contains(badgeId) ?? false;
		}

		/// <summary>
		/// Обновляет серые иконки медалек
		/// </summary>		
		public void OnPsdChanged(PsdChangedEventArgs e)
		{
			// Passes the full statistics for the option's game type; if that data is null,
			// UpdateActiveBadges changes nothing.
			UpdateActiveBadges(e.Player, e.ChangedFiltersIds, e.GameTypeOption, e.Psd.GetGameTypeDataFull(e.GameTypeOption.Id));
		}

		public bool UpdateActiveBadges(NicknameRoom player, List<int> changedFiltersIds, GameTypeOption gameTypeOption, GameTypeStatData gameTypeStatData)
		{
			if(gameTypeStatData == null)
				return false;

			bool isChanged = false;
			// Only entries already cached for this player and game type are touched; if there are
			// none, the method returns false.
			foreach(KeyValuePair<PlayerGameTypeId, List<int>> pgtId in CachedItems.Where(kv => { PlayerGameTypeId key = kv.Key; return key.Player.Equals(player) && kv.Key.GameTypeId == gameTypeOption.Id; }))
			{
				// A badge is re-evaluated only if its expression references a changed filter: with
				// changed filters {3, 7}, a badge using {7, 9} is checked and one using {1} is
				// skipped.
				foreach(Badge badge in badgeRepository.ListObjects.Where(x => x.StatisticalExpression.FiltersIds.Any(changedFiltersIds.Contains)))
				{
					object value = ExpressionHelper.TryEvaluate(badge.StatisticalExpression, gameTypeStatData);
					// Any result other than boolean true counts as inactive.
					if(value is bool && (bool)value)
					{
						if(!pgtId.Value.Contains(badge.Id))
						{
							isChanged = true;
							// The cached list is changed in place before the event is published,
							// so handlers that query the cache see the new state.
							pgtId.Value.Add(badge.Id);
							badgeActivated.Publish(new PlayersBadgeEventArgs(player, badge.Id, gameTypeOption));
						}
					}
					else if(pgtId.Value.Contains(badge.Id))
					{
						isChanged = true;
						pgtId.Value.Remove(badge.Id);
						badgeDeactivated.Publish(new PlayersBadgeEventArgs(player, badge.Id, gameTypeOption));
					}
				}
			}

			// True if at least one badge was added or removed for any matching entry.
			return isChanged;
		}

		/// <summary>
		/// These four handlers clear every cached entry, whichever badge changed.
		/// </summary>
		private void OnEntityRemoved(Badge badge)
		{
			Clear();
		}

		private void OnEntityAdded(Badge badge)
		{
			Clear();
		}

		private void OnEntityEdited(Badge badge)
		{
			Clear();
		}

		private void OnImportStarted(object any)
		{
			Clear();
		}
	}
}
