/*
 * Builds one TournamentInfo per tournament id from imported tourney hands and stores it through
 * the EntitiesToSingleBlob base. A timer calls ClearAndSave every minute.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class TournamentInfoRepository : EntitiesToSingleBlob<TournamentInfo>
	{
		private readonly object _lock = new object();
		private readonly Timer _timer;

		/// <summary>
		/// Every minute the tournaments are saved and dropped from memory until they are used again.
		/// </summary>
		public TournamentInfoRepository()
		{
			_timer = new Timer(Task_1m_WhenImportingFinished_ClearAndSave, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHandImported(Hand hand)
		{
			if (!hand.IsTourney)
				return;

			lock (_lock)
			{
				TournamentInfo dbTournament = Get(hand.TournamentInfo.TournamentId);
				if(dbTournament == null)
				{
					dbTournament = new TournamentInfo
					{
						Id = hand.TournamentInfo.TournamentId,
						BuyIn = (float)hand.TournamentInfo.BuyIn + (float)hand.TournamentInfo.Rake,
						Rake = (float)hand.TournamentInfo.Rake,
						SpeedType = hand.TournamentInfo.SpeedType,
						TableSize = hand.TableSize,
						Room = hand.Room,
						Currency = hand.TournamentInfo.Currency,
						HasBounty = hand.TournamentInfo.HasBounty,
						IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing,
						IsOmaha = hand.IsOmaha,
						IsLimit = hand.IsLimit
					};
				}

				// The initial stack is set only once, from the first hand whose stacks all look
				// like round starting values.
				if(dbTournament.InitialStacksize == 0 && IsInitialStacksizeImproved(hand))
				{
					// Each player's stack is divided by one plus their rebuy count, and the
					// smallest result is kept. For example, 3000 with two rebuys gives 1000.
					dbTournament.InitialStacksize = (short)hand.Players.Min(x => x.InitialStacksize / (1 + x.TournamentInfo.RebuysCount));
					dbTournament.InitialBbAmount = (short)hand.BBAmount;
				}

				// TotalPlayers never shrinks and takes the highest finishing place seen in any
				// hand.
				dbTournament.TotalPlayers = Math.Max(dbTournament.TotalPlayers, hand.Players.Max(x => x.TournamentInfo.Place));
				dbTournament.DetectIsMtt(hand);

				AddOrUpdate(dbTournament);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsInitialStacksizeImproved(Hand hand)
		{
			// True only when every stack is a multiple of both 100 and the big blind. With a big
			// blind of 50, 1500 passes and 1490 fails.
			return hand.Players.Any(x => (int)x.InitialStacksize % 100 != 0 || (int)x.InitialStacksize % (int)hand.BBAmount != 0) == false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Task_1m_WhenImportingFinished_ClearAndSave(object state) {
			ClearAndSave();
		}
	}
}
