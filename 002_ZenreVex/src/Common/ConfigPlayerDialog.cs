/*
 * Keeps a persisted, protobuf-serialized record of the most recently selected players and alias
 * ids, newest first. Players are capped at ten and aliases at five. It is shared through the
 * lazily loaded static instance I.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    [ProtoContract]
    [Serializable]
    public class ConfigPlayerDialog : SingleFileObject<ConfigPlayerDialog>
	{
		[ProtoMember(1)]
		public List<NicknameRoom> LastSelectedPlayers = new List<NicknameRoom>();
		[ProtoMember(2)]
		public List<int> LastSelectedAliasIds = new List<int>();

		public const int MaxAliasesToKeep = 5;
		public const int MaxPlayersToKeep = 10;

		public static ConfigPlayerDialog I => _i ?? (_i = new ConfigPlayerDialog().Load());
		private static ConfigPlayerDialog _i;

		/// <summary>
		/// Each id is resolved to its alias entity, and those that resolve to nothing are dropped
		/// by NotNull.
		/// </summary>
		public IEnumerable<ZenreVex.Model.PlayerAlias> LastSelectedAliases => LastSelectedAliasIds.Select((x) => x.GetEntity<ZenreVex.Model.PlayerAlias>()).NotNull();

		public void OnAliasSelected(int aliasId)
		{
			if (LastSelectedAliasIds.Contains(aliasId))
			{
				LastSelectedAliasIds.RemoveIfExists(aliasId);
			}

			// The selected id moves to the front. For example, [3,1,4] with 1 selected becomes
			// [1,3,4].
			LastSelectedAliasIds.Insert(0, aliasId);

			// Each call inserts at most one id, so dropping the single oldest entry restores the
			// cap.
			if (LastSelectedAliasIds.Count > MaxAliasesToKeep)
				LastSelectedAliasIds.RemoveLast();
		}

		public bool OnPlayerSelected(NicknameRoom player)
		{
			// Returns false, leaving the list untouched, when the player is already the most
			// recent one.
			if (object.Equals(LastSelectedPlayers.FirstOrDefault(), player))
				return false;


			LastSelectedPlayers.RemoveIfExists(player);

			LastSelectedPlayers.Insert(0, player);

			if (LastSelectedPlayers.Count > MaxPlayersToKeep)
				LastSelectedPlayers.RemoveLast();

			return true;
		}
	}
}
