/*
 * Keeps in-memory per-player hand and winnings totals, keyed by nickname and room, along with
 * running counts of tournament and cash hands. Reload rebuilds everything from the player_pdi
 * table and merges rows that share a key. Auto-imported hands then add to it one player-in-hand at
 * a time, and a statistics-cleared event empties it. The list and the dictionary hold the same
 * objects and are changed together under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Telemetry;
using Npgsql;

namespace ZenreVex.Database
{
	public class PlayersRepository
	{
		/// <summary>
		/// Holds the same objects as playersDict's values, one per key. GetMostActivePlayers
		/// reorders this list in place.
		/// </summary>
		List<PlayerHandsData> Players;
		Dictionary<NicknameRoom,PlayerHandsData> playersDict=new Dictionary<NicknameRoom, PlayerHandsData>();
		object syncDataLock=new object();
		/// <summary>
		/// Starts as a no-op so it can be raised without a null check. LoadChunk raises it while
		/// still holding the lock.
		/// </summary>
		public event Action<PlayerHandsData> PlayerUpdated = p => { };
		public bool IsLoaded;

		public int TourneyHandsCount;
		public int CashHandsCount;

		/// <summary>
		/// A tie counts as cash, so 0 and 0 gives true.
		/// </summary>
		public bool CashHandsMoreThanTournaments => CashHandsCount >= TourneyHandsCount;

		public int PlayersCount => playersDict.Values.Count;

		public PlayersRepository()
		{
			Players = new List<PlayerHandsData>();

			// Auto-imported hands add to the players kept here; a manual build's are read again
			// in the background once it ends; cleared statistics empty them.
			EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(LoadChunk);
			EventAggregator.GetEvent<Import.ManualImportStopped>().Subscribe(OnPlayersrRepositoryReloaded, Microsoft.Practices.Prism.Events.ThreadOption.BackgroundThread);
			EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
		}
		
		public void Load()
		{
			Reload();
			IsLoaded = true;
			
			// Reports the hand counts of the top three players, sending 0 for any place that has
			// no player.
			var mostActivePlayers = GetMostActivePlayers(3).ToList();
			if (mostActivePlayers.Count == 0)
				return;

			Telemetric.Main.TrackMetric(TeleMetrics.FirstActivePlayerHandsCount,mostActivePlayers[0].HandsCount);
			Telemetric.Main.TrackMetric(TeleMetrics.SecondActivePlayerHandsCount, mostActivePlayers.Count>1 ? mostActivePlayers[1].HandsCount:0);
			Telemetric.Main.TrackMetric(TeleMetrics.ThirdActivePlayerHandsCount, mostActivePlayers.Count>2 ? mostActivePlayers[2].HandsCount:0);
		}

		void OnPlayersrRepositoryReloaded(object obj)
		{
			Reload();
		}

		/// <summary>
		/// Returns the number of distinct players after the rebuild.
		/// </summary>
		public int Reload()
		{
			lock (syncDataLock)
			{
				Players.Clear();
				playersDict.Clear();
				TourneyHandsCount = 0;
				CashHandsCount = 0;
				foreach (var pdi in QueryExtensions.ExecuteQuery("select room_id, nickname, winnings_summary from player_pdi", (NpgsqlDataReader dr) => new PlayerHandsData
																											{
																												Player = dr[1].ToString().ToNicknameRoom((Rooms)dr[0].ToInt()),
																												WinningsSummary =  ProtoHelper.Deserialize<PlayerWinningsSummary>((byte[]) dr[2])
																											}))
				{
					// Several rows can map to the same key. Later rows are added into the first
					// object, so each player keeps a single entry.
					if (!playersDict.ContainsKey(pdi.Player))
					{
						playersDict.Add(pdi.Player, pdi);
					}
					else
					{
						var current = playersDict.GetValue(pdi.Player);
						current.Add(pdi);
					}
					// The totals add each row's hand counts, so they count player-hands rather
					// than distinct hands.
					TourneyHandsCount += pdi.WinningsSummary.TournamentsWinData.HandsCount;
					CashHandsCount+= pdi.WinningsSummary.CashWinData.HandsCount;
				}
				Players = playersDict.Values.ToList();

				EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(this);
				return Players.Count;
			}
		}

		public IEnumerable<PlayerHandsData> GetMostActivePlayers(int count)
		{
			lock (syncDataLock)
			{
				// Sorts the shared list in place by descending HandsCount; Load reads the first
				// three.
				Players.SortBy(x => -x.HandsCount);
				return Players.Take(count);
			}
		}


		public PlayerHandsData GetPlayer(NicknameRoom player)
		{
			lock (syncDataLock)
				return playersDict.GetValue(player);
		}

		public PlayerHandsData GetMostActivePlayer()
		{
			lock (syncDataLock)
				return Players.WithMaxValue(x => x.HandsCount);
		}

		public NicknameRoom GetMostActivePlayer(IEnumerable<NicknameRoom> players)
		{
			// A player not in the repository counts as 0 hands. GetPlayer takes the lock
			// separately for each item.
			return players.WithMaxValue(a=>GetPlayer(a)?.HandsCount??0);
		}

		public IEnumerable<PlayerHandsData> GetAllPlayers()
		{
			// Because this is an iterator, the lock is taken when enumeration starts and held
			// until it ends.
			lock (syncDataLock)
				foreach (var player in Players)
				{
					yield return player;
				}
		}

		public int GetPlayersCount()
		{
			lock (syncDataLock)
				return Players.Count;
		}

		void LoadChunk(Hand hand)
		{
			lock (syncDataLock)
			{
				foreach (var playerInHand in hand.Players)
				{
					var nickNameRoom = playerInHand.Nickname.ToNicknameRoom(hand.Room);
					var player = playersDict.GetValue(nickNameRoom);
					// A new player goes into both collections. A known player absorbs a one-hand
					// record built the same way.
					if (player == null)
					{
						player = new PlayerHandsData
								 {
									 Player = nickNameRoom,
									 WinningsSummary = PlayerWinningsSummary.FromPlayerInHand(playerInHand, hand)
								 };
						Players.Add(player);
						playersDict.Add(nickNameRoom, player);
					}
					else
					{
						player.Add(new PlayerHandsData
								   {
									   Player = nickNameRoom,
									   WinningsSummary = PlayerWinningsSummary.FromPlayerInHand(playerInHand, hand)
								   });
					}
					PlayerUpdated(player);
					
					// This counts once per player in the hand, so a six-player cash hand adds 6 to
					// CashHandsCount, which matches the per-row sums in Reload.
					if (hand.IsTourney)
						TourneyHandsCount++;
					else
						CashHandsCount++;
				}
			}
		}

		public bool ContainsPlayer(NicknameRoom player)
		{
			lock (syncDataLock)
				return playersDict.ContainsKey(player);
		}

		public void WaitUntilLoaded()
		{
			// Polls every 10 ms until Load has finished its first Reload.
			while (!IsLoaded)
				Thread.Sleep(10);
		}

		/// <summary>
		/// Empties both collections under the lock, with log markers around the work.
		/// </summary>
		void OnStatisticsCleared()
		{
			Common.LogSessions.Main.EnterMethod("PlayersRepository.OnStatisticsCleared");
			lock (syncDataLock)
			{
				Players.Clear();
				playersDict.Clear();
			}
			Common.LogSessions.Main.LeaveMethod("PlayersRepository.OnStatisticsCleared");
		}

		/// <summary>
		/// This object-taking overload forwards to the parameterless version.
		/// </summary>
		void OnStatisticsCleared(object obj)
		{
			OnStatisticsCleared();
		}
	}
}
