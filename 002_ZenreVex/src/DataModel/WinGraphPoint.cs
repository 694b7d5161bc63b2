/*
 * Stores cumulative win-graph totals at a date, such as hands played, money won and all-in EV in
 * currency and big blinds, and time played. A WinGraphVector holds the change between two points.
 * Subtracting one point from another gives the vector for the span between them. Adding a vector
 * or point accumulates totals onto an existing point in place, and the point can also be converted
 * to and from a vector.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	[ProtoBuf.ProtoContract]
	public class WinGraphPoint
	{
		[ProtoBuf.ProtoMember(1)]
		public DateTime Date;

		[ProtoBuf.ProtoMember(2)]
		public int HandsCount;

		[ProtoBuf.ProtoMember(3)]
		public double AmountWon;

		[ProtoBuf.ProtoMember(4)]
		public double AmountWonAtSD;

		[ProtoBuf.ProtoMember(5)]
		public double AmountWonWithoutSD;

		[ProtoBuf.ProtoMember(6)]
		public double AllinEV;

		[ProtoBuf.ProtoMember(7)]
		public double AmountWonInBB;

		[ProtoBuf.ProtoMember(8)]
		public double AmountWonAtSDInBB;

		[ProtoBuf.ProtoMember(9)]
		public double AmountWonWithoutSDInBB;

		[ProtoBuf.ProtoMember(10)]
		public double AllinEVInBB;

		[ProtoBuf.ProtoMember(11)]
		public double AverageTablesCount;

		[ProtoBuf.ProtoMember(12)]
		public TimeSpan TimePlayed;

		/// <summary>
		/// Copies the vector's totals into a new point stamped with the given date.
		/// AverageTablesCount stays at its default of 0, and the vector's Period is not kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
		{
			return new WinGraphPoint
			{
				Date = date,
				HandsCount = vector.HandsCount,
				AmountWon = vector.AmountWon,
				AmountWonAtSD = vector.AmountWonAtSD,
				AmountWonWithoutSD = vector.AmountWonWithoutSD,
				AllinEV = vector.AllinEV,
				AmountWonInBB = vector.AmountWonInBB,
				AmountWonAtSDInBB = vector.AmountWonAtSDInBB,
				AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,
				AllinEVInBB = vector.AllinEVInBB,
				TimePlayed = vector.TimePlayed
			};
		}

		/// <summary>
		/// Gives the change from point2 to point1, field by field. Period is the gap between the
		/// two dates. For example, a point with 150 hands minus one with 100 hands gives a vector
		/// with HandsCount 50. Callers pass the later point first to get positive deltas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
		{
			var result = new WinGraphVector
			{
				Period = point1.Date - point2.Date,
				HandsCount = point1.HandsCount - point2.HandsCount,
				AmountWon = point1.AmountWon - point2.AmountWon,
				AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD,
				AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD,
				AllinEV = point1.AllinEV - point2.AllinEV,
				AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB,
				AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB,
				AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB,
				AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB,
				TimePlayed = point1.TimePlayed - point2.TimePlayed
			};

			return result;
		}

		/// <summary>
		/// Changes this point in place and returns it. Date and AverageTablesCount are left as they
		/// are, so the point keeps its own timestamp.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphVector vector)
		{
			HandsCount += vector.HandsCount;
			AmountWon += vector.AmountWon;
			AmountWonAtSD += vector.AmountWonAtSD;
			AmountWonWithoutSD += vector.AmountWonWithoutSD;
			AllinEV += vector.AllinEV;
			AmountWonInBB += vector.AmountWonInBB;
			AmountWonAtSDInBB += vector.AmountWonAtSDInBB;
			AmountWonWithoutSDInBB += vector.AmountWonWithoutSDInBB;
			AllinEVInBB += vector.AllinEVInBB;
			TimePlayed += vector.TimePlayed;

			return this;
		}

		/// <summary>
		/// Sums another point's totals into this one in place; the argument's Date and
		/// AverageTablesCount are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphPoint point)
		{
			HandsCount += point.HandsCount;
			AmountWon += point.AmountWon;
			AllinEV += point.AllinEV;
			AmountWonAtSD += point.AmountWonAtSD;
			AmountWonWithoutSD += point.AmountWonWithoutSD;
			AllinEVInBB += point.AllinEVInBB;
			AmountWonInBB += point.AmountWonInBB;
			AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
			AmountWonAtSDInBB += point.AmountWonAtSDInBB;
			TimePlayed += point.TimePlayed;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphVector ToVector()
		{
			WinGraphVector winGraphVector = default(WinGraphVector);
			// A single point has no span of its own, so Period is zero; only differences taken
			// with the minus operator carry a real period.
			winGraphVector.Period = TimeSpan.Zero;
			winGraphVector.HandsCount = HandsCount;
			winGraphVector.AmountWon = AmountWon;
			winGraphVector.AmountWonAtSD = AmountWonAtSD;
			winGraphVector.AmountWonWithoutSD = AmountWonWithoutSD;
			winGraphVector.AllinEV = AllinEV;
			winGraphVector.AmountWonInBB = AmountWonInBB;
			winGraphVector.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
			winGraphVector.AmountWonAtSDInBB = AmountWonAtSDInBB;
			winGraphVector.AllinEVInBB = AllinEVInBB;
			winGraphVector.TimePlayed = TimePlayed;
			return winGraphVector;
		}
	}
}
