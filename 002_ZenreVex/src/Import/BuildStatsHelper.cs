/*
 * Turns each imported hand into per-player filter statistics held in a cache that several builders
 * may share, and tracks progress so the hands handled can later be marked built. HandleHand
 * records the hand id and asks the license check whether the hand may be imported. If so, it gets
 * the prepared filters for the game type, evaluates them into per-player check data, and folds the
 * results, hand counts, report rows and cash or tournament winnings into each player's cached
 * statistics under a lock on that entry. When the player is the configured hero, each opponent's
 * entry also gets hero-facing filter stats. SaveProgress is called afterwards to persist base
 * stats and tournament info and to pass the collected ids to the unbuilt-hands provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class BuildStatsHelper
	{
		/// <summary>
		/// Readonly, so it can only be replaced in the constructor; that is how several builders
		/// end up sharing one cache.
		/// </summary>
		public readonly Database.PsdCache PsdCache = new Database.PsdCache();
		private readonly IUnbuiltHandsProvider unbuiltHandsProvider;
		private BuildStatsDataHelper statHelper;

		private PreparedFiltersRepository preparedFiltersRepository;
		private Database.PlayersBaseStatsRepository playersBaseStatRepository;
		private Database.TournamentInfoRepository tournamentInfoRepository;

		/// <summary>
		/// The repositories are the ones registered in Workflow (ImportModule and the database
		/// modules register them). Builders given the same psdCache share their players'
		/// statistics; without one the builder keeps its own.
		/// </summary>
		public BuildStatsHelper(IUnbuiltHandsProvider unbuiltHandsProvider, Database.PsdCache psdCache = null)
		{
			this.unbuiltHandsProvider = unbuiltHandsProvider;
			if (psdCache != null)
				PsdCache = psdCache;
			statHelper = new BuildStatsDataHelper();
			// The repositories are resolved once here, so Workflow must already hold them when a
			// builder is created.
			preparedFiltersRepository = Workflow.Get<PreparedFiltersRepository>();
			playersBaseStatRepository = Workflow.Get<Database.PlayersBaseStatsRepository>();
			tournamentInfoRepository = Workflow.Get<Database.TournamentInfoRepository>();
		}

		/// <summary>
		/// Builds statistics for one hand. updateCachedDatas also refreshes cached filter data and
		/// publishes PsdChanged; markPsdAsChangedByAutoImport flags each touched entry. Any
		/// exception is logged and rethrown wrapped in a HandHandlingException that carries the
		/// hand.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void HandleHand(ParseAndProcess.Hand hand,
			bool updateCachedDatas = false, bool markPsdAsChangedByAutoImport = false)
		{
			DataModel.FilterStatData stat = default;
			// The id is recorded before the try block, so hands that the license check rejects, or
			// that throw, are still passed to SetHandsBuilt later. The lock is needed because
			// SaveProgress reads and clears the same list.
			lock (BuiltHandsIds)
				BuiltHandsIds.Add(hand.IdInDatabase);
			try
			{
				// When this is false no statistics are built, but MaxImportedHandId and the hero
				// name are still updated below.
				bool needImport = IfNeedImport(hand);

				if (needImport)
				{
					IEnumerable<FilterCheckProxy> filterCheckProxies = preparedFiltersRepository.GetFiltersToImport(hand.GameType);
					IEnumerable<FilterGroupProxy> filterGroupProxies = preparedFiltersRepository.GetFilterGroupsToImport(hand.GameType);

					BuildStatsHandData data = statHelper.GetBuildStatsHandData(hand, filterGroupProxies, filterCheckProxies);

					// A null result adds no player data, but the hand still counts towards
					// MaxImportedHandId.
					if (data != null)
						foreach (PlayerCheckData playerData in data.PlayerDatas)
						{
							// Every update to this entry below happens under a lock on the entry
							// itself, since other builders sharing the cache may update the same
							// player.
							DataModel.PlayersStatisticsData psd = PsdCache.GetItem(playerData.Player);

							lock (psd)
							{
								foreach (KeyValuePair<int, DataModel.CheckFilterData> pair in playerData.FilterDatas)
								{
									// Stats are keyed by filter id together with the hand's game
									// type option id.
									stat = psd.GetFilterStatDataOrCreate(pair.Key, hand.GameTypeOption.Id);

									psd.UpdateFilterStat(stat, pair.Value);

									if (updateCachedDatas)
									{
										psd.UpdateCachedFilterStatData(pair.Key, hand.GameTypeOption.Id, pair.Value);
									}
								}

								// Hand counts rise once per player per hand, however many filters
								// hit.
								psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
								psd.TotalHandsCount++;

								if (markPsdAsChangedByAutoImport)
								{
									psd.IsChangedByAutoImport = true;
								}

								// The event is published only when cached data is being refreshed
								// and at least one filter hit.
								if (updateCachedDatas && playerData.FilterDatas.Count > 0)
								{
									Workflow.EventAggregator.GetEvent<DataView.PsdChanged>().Publish(new DataView.PsdChangedEventArgs
									{
										GameTypeOption = hand.GameTypeOption,
										Psd = psd,
										Player = psd.Player,
										ChangedFiltersIds = playerData.FilterDatas.Keys.ToList(),
										GameType = hand.GameType
									});
								}

								ParseAndProcess.PlayerInHand plrInHand = hand.GetPlayer(playerData.Player.Nickname);
								// Base stats are added before FromHand, which is given the same
								// repository.
								playersBaseStatRepository.Add(hand, plrInHand);

								psd.Add(DataModel.ReportHandData.FromHand(hand, plrInHand, hand.IdInDatabase, playersBaseStatRepository));

								if (!hand.IsTourney)
								{
									// Money values are converted from the hand's currency to the
									// configured main currency. The BB values divide the
									// unconverted amounts by the big blind, so winning 6 at a big
									// blind of 2 gives 3 BB. AllinEv adds AllInEvDiff to the
									// amount won.
									psd.IncrementCashWinData(new DataModel.PlayerStatisticsWinData
									{
										NetWon = plrInHand.AmountWonInHand.ConvertCurrencies(hand.Currency, Config.ConfigCurrencies.I.MainCurrency),
										AllinEv = (plrInHand.AmountWonInHand + plrInHand.AllInEvDiff).ConvertCurrencies(hand.Currency, Config.ConfigCurrencies.I.MainCurrency),
										NetWonInBB = plrInHand.AmountWonInHand / hand.BBAmount,
										AllinEvInBB = (plrInHand.AmountWonInHand + plrInHand.AllInEvDiff) / hand.BBAmount,
										NetWonFromHero = plrInHand.AmountWonFromHero.ConvertCurrencies(hand.Currency, Config.ConfigCurrencies.I.MainCurrency),
										HandsCount = 1
									});
								}

								//Statistic by tournament
								if (hand.IsTourney)
								{
									psd.WinnningsSummary.TournamentsWinData.HandsCount++;

									if (plrInHand.TournamentInfo.DidRebuy)
									{
										psd.TournamentSummaries.IncrementRebuys(hand.TournamentInfo.TournamentId, plrInHand.TournamentInfo.RebuysCount);
										psd.WinnningsSummary.TournamentsWinData.OnDidRebuy(hand.TournamentInfo.BuyInWithRake);
									}

									if (plrInHand.TournamentInfo.Bounty > 0)
									{
										psd.WinnningsSummary.TournamentsWinData.AddBounty(plrInHand.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
										psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, 0, 0, plrInHand.TournamentInfo.Bounty);
									}

									if (plrInHand.TournamentInfo.LeftTournament)
									{
										// Tournaments played for points pass a buy-in of 0 when
										// the player finishes.
										psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(plrInHand.TournamentInfo.Prize,
											hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);

										psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, plrInHand.TournamentInfo.Prize, plrInHand.TournamentInfo.Place, 0);
									}

									psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
								}
							}

							// Only for the configured hero: every other player in the hand gets
							// the hero's filter stats that had an opponent case.
							if (playerData.Player.Nickname == hand.HeroPlayerByConfig?.Nickname)
							{
								foreach (string playerNickname in hand.Players.Select(x => x.Nickname).NotEqual(hand.HeroPlayerByConfig.Nickname))
								{
									// Opponent entries are updated under their own lock, like the
									// player entry above.
									psd = PsdCache.GetItem(playerNickname
										.ToNicknameRoom(hand.Room));

									lock (psd)
									{
										foreach (KeyValuePair<int, DataModel.CheckFilterData> pair in playerData
											.FilterDatas.Where(x => x.Value.HitCaseOpp.Opp))
										{
											stat = psd.GetHerosFilterStatDataOrCreate(pair.Key, hand.GameTypeOption.Id);

											// The same check data is shared by all opponents, so
											// IsVsHero is recomputed for each one before the
											// update. It is true when the hit action's previous
											// non-fold action was this opponent's, or when the
											// opponent was still in the hand.
											psd.UpdateFilterStat(stat, pair.Value.Do(x =>
											{
												x.IsVsHero = x.HitedAction != null
													&& (x.HitedAction.PreviousNonFoldAction?.Nickname == playerNickname
														|| x.HitedAction.VillainsLeftInHand.Contains(playerNickname));
											}));

											if (updateCachedDatas)
											{
												psd.UpdateCachedHerosFilterStatData(pair.Key, hand.GameTypeOption.Id, pair.Value);
											}
										}

										psd.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
									}
								}
							}
						}
				}

				// Holds the largest id handled so far; SaveProgress writes nothing while it is 0.
				MaxImportedHandId = Math.Max(MaxImportedHandId, hand.IdInDatabase);

				// A hero name in the hand that differs from the configured one for its room
				// replaces it and is saved at once.
				if (hand.Heroname != null && Config.ConfigHeronames.I.GetHeroname(hand.Room) != hand.Heroname)
				{
					Config.ConfigHeronames.I.SetHeroname(hand.Room, hand.Heroname);
					Config.ConfigHeronames.I.Save();
				}

				// Tournament info is updated only for tournament hands that passed the import
				// check.
				if (hand.IsTourney && needImport)
				{
					tournamentInfoRepository.OnHandImported(hand);
				}
			}
			catch (Exception ex)
			{
				var handHandlingException = new Common.HandHandlingException(hand, ex);
				Common.LogSessions.Import.LogExceptionUnique("in BuildStratsHelper.Handlehand", handHandlingException, null, Gurock.SmartInspect.Level.Warning);

				throw handHandlingException;
			}
		}

		private static Object oLocker = new object();

		private static ClientServerCommon.TrialInfo trialInfo;

		private static ClientServerCommon.SubscriptionInfo subscriptionInfo;


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static Boolean IfNeedImport(ParseAndProcess.Hand tempHand)
		{
			// Trial and subscription info are decoded on first use and kept in static fields
			// shared by all builders. While a provider answer is missing, the field stays null and
			// decoding is tried again on the next hand.
			var decryptor = Workflow.Get<ClientServerCommon.IEncryptedMessageSender>().Decryptor;

			trialInfo = trialInfo == null ? LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor) : trialInfo;
			subscriptionInfo = subscriptionInfo == null ? LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor) : subscriptionInfo;

			return LicenseProvider.Hits(tempHand, trialInfo, subscriptionInfo);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SaveProgress()
		{
			// Nothing is stored until a hand has been imported; the counter resets after each
			// write so the stored total only grows by new hands. Called once the players'
			// statistics are saved: the base stats and tournaments follow, then the hands handled
			// are marked built.
			if (MaxImportedHandId > 0)
			{
				playersBaseStatRepository.Save();
				tournamentInfoRepository?.Save();
				lock (BuiltHandsIds)
				{
					// The return value of SetHandsBuilt becomes the amount added to the stored
					// total. Clearing inside the same lock means no id added by a concurrent
					// HandleHand call is lost between these two steps.
					HandsBuiltCount = unbuiltHandsProvider.SetHandsBuilt(BuiltHandsIds);
					BuiltHandsIds.Clear();
				}
				Database.DatabaseService.IncrementValue(Database.DatabaseService.BuiltHandsCountKey, HandsBuiltCount);

				HandsBuiltCount = 0;
			}
		}

		/// <summary>
		/// SaveProgress never resets this, so after the first imported hand every later
		/// SaveProgress call writes.
		/// </summary>
		public int MaxImportedHandId;

		/// <summary>
		/// Holds the count only between SetHandsBuilt and the database increment; otherwise it is
		/// 0.
		/// </summary>
		public int HandsBuiltCount;

		/// <summary>
		/// The hands handled since their statistics were last saved.
		/// </summary>
		public readonly List<int> BuiltHandsIds = new List<int>();
	}
}
