/*
 * Keeps one player's hand records in two sorted sets, one for cash games and one for tournaments,
 * and is serialized with protobuf. Every method merges new records into those sets while holding
 * LockObject, so merges from several threads do not interleave.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerReportData
	{
		/// <summary>
		/// Sorted by the element type's ordering; UnionWith and Add skip any element the set
		/// already treats as equal.
		/// </summary>
		[ProtoMember(1)]
		public SortedSet<ReportHandData> CashDatas;

		[ProtoMember(2)]
		public SortedSet<ReportHandData> TourneysDatas;

		/// <summary>
		/// The shared monitor for every method here; the sets must only be changed while it is
		/// held.
		/// </summary>
		public object LockObject;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerReportData Add(PlayerReportData reportData)
		{
			lock (LockObject)
			{
				if (reportData != null)
				{
					CashDatas.UnionWith(reportData.CashDatas);
					TourneysDatas.UnionWith(reportData.TourneysDatas);
				}
				return this;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerReportData AddCashData(List<ReportHandData> reportHandDatas)
		{
			lock (LockObject)
			{
				// A null list is ignored, and the instance is returned unchanged.
				if (reportHandDatas != null) CashDatas.UnionWith(reportHandDatas);

				return this;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerReportData AddTourneyData(List<ReportHandData> reportHandDatas)
		{
			lock (LockObject)
			{
				if (reportHandDatas != null) TourneysDatas.UnionWith(reportHandDatas);

				return this;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(ReportHandData reportHandData)
		{
			lock (LockObject)
			{
				// Routes a single hand by its IsTourney flag; unlike the other methods, this one
				// returns nothing.
				if (!reportHandData.IsTourney)
					CashDatas.Add(reportHandData);
				else
					TourneysDatas.Add(reportHandData);
			}
		}
	}
}
