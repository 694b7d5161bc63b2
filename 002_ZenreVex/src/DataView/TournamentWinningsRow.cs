/*
 * Holds one row of a tournament winnings report: a title, a currency, winnings and places data,
 * and the list of tournament ids the row covers. GetReportHandDatas streams the hand records from
 * a player's TourneysDatas that belong to those ids, and GetHandsIds projects those records to
 * their HandId and passes the result through NotEqual(0).
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xaml;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class TournamentWinningsRow
	{
		private object title;
		/// <summary>
		/// foreach reads this list once a non-null report is enumerated, so it must be set by then.
		/// </summary>
		private List<int> tounamentsIds;
		private TournamentsWinData winningsData;
		private TournamentsPlacesData placesData;
		private Currencies currency;

		public object Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.title;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.title = value;
			}
		}

		public List<int> TounamentsIds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.tounamentsIds;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.tounamentsIds = value;
			}
		}

		public TournamentsWinData WinningsData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.winningsData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.winningsData = value;
			}
		}

		public TournamentsPlacesData PlacesData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.placesData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.placesData = value;
			}
		}

		public Currencies Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.currency;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.currency = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetHandsIds(PlayerReportData playerReportData)
		{
			
			// Nothing runs until the result is enumerated; each enumeration rescans the report
			// data.
			return this.GetReportHandDatas(playerReportData).Select((ReportHandData x) => x.HandId).NotEqual(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ReportHandData> GetReportHandDatas(PlayerReportData playerReportData)
		{
			// Inside an iterator this check runs on the first MoveNext, not at the call, and a
			// null report yields an empty sequence.
			if (playerReportData == null)
			{
				yield break;
			}

			foreach (int current in this.TounamentsIds)
			{
				// The lambda captures this local, and the filter runs lazily inside the inner
				// loop.
				int tounamentsId = current;
				// Each id triggers a full scan of TourneysDatas, so the cost is ids times records.
				// Output is grouped by id in list order, and a duplicated id yields its hands
				// twice.
				using (IEnumerator<ReportHandData> enumerator2 = playerReportData.TourneysDatas.Where((ReportHandData x) => x.TournamentId == tounamentsId).GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						yield return enumerator2.Current;
					}
				}
			}
		}
	}
}
