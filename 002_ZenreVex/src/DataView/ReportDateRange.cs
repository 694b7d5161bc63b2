/*
 * Holds a report period as a set of selection flags, hour and day counts and explicit start and
 * end dates, all tagged for protobuf serialization. GetDateRange turns the selection into a
 * concrete DateRange measured from the current local time. It checks the flags in a fixed priority
 * order, so when several are set the earliest one checked wins. Hits and Intersects test dates
 * against that range, and a selection with no flag set yields null, which both treat as matching
 * everything. Equals compares every stored value field by field.
 */
using Common;
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	[ProtoContract]
	public class ReportDateRange : IEquatable<ReportDateRange>
	{
		private bool allTime;
		private bool today;
		private bool yesterday;
		private bool thisWeek;
		private bool lastWeek;
		private bool thisMonth;
		private bool lastMonth;
		private bool thisYear;
		private bool lastYear;
		private bool isLastHoursSelected;
		private bool isLastDaysSelected;
		private bool isSpecificDatesSelected;
		private int lastHoursCount;
		private int lastDaysCount;
		private DateTime dateStarts;
		private DateTime dateEnds;

		/// <summary>
		/// The ProtoMember numbers are the wire tags, so renumbering a property stops older
		/// serialized data from loading into the same property.
		/// </summary>
		[ProtoMember(1)]
		public bool AllTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.allTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.allTime = value;
			}
		}

		[ProtoMember(2)]
		public bool Today
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.today;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.today = value;
			}
		}

		[ProtoMember(3)]
		public bool Yesterday
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.yesterday;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.yesterday = value;
			}
		}

		[ProtoMember(4)]
		public bool ThisWeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.thisWeek;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.thisWeek = value;
			}
		}

		[ProtoMember(5)]
		public bool LastWeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastWeek;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastWeek = value;
			}
		}

		[ProtoMember(6)]
		public bool ThisMonth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.thisMonth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.thisMonth = value;
			}
		}

		[ProtoMember(7)]
		public bool LastMonth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastMonth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastMonth = value;
			}
		}

		[ProtoMember(8)]
		public bool ThisYear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.thisYear;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.thisYear = value;
			}
		}

		[ProtoMember(9)]
		public bool LastYear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastYear;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastYear = value;
			}
		}

		[ProtoMember(10)]
		public bool IsLastHoursSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isLastHoursSelected;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isLastHoursSelected = value;
			}
		}

		[ProtoMember(11)]
		public bool IsLastDaysSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isLastDaysSelected;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isLastDaysSelected = value;
			}
		}

		[ProtoMember(12)]
		public bool IsSpecificDatesSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isSpecificDatesSelected;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isSpecificDatesSelected = value;
			}
		}

		[ProtoMember(13)]
		public int LastHoursCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastHoursCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastHoursCount = value;
			}
		}

		[ProtoMember(14)]
		public int LastDaysCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastDaysCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastDaysCount = value;
			}
		}

		[ProtoMember(15)]
		public DateTime DateStarts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dateStarts;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dateStarts = value;
			}
		}

		[ProtoMember(16)]
		public DateTime DateEnds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dateEnds;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dateEnds = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Hits(DateTime date)
		{
			// A null range means nothing is selected, so every date counts as a hit.
			DateRange expr_09 = this.GetDateRange();
			return expr_09 == null || expr_09.Contains(date);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Intersects(DateTime dateStart, DateTime dateEnd)
		{
			// A null range counts as intersecting any span; the covering test uses strict
			// comparisons on both ends.
			DateRange dateRange = this.GetDateRange();
			// True when an end point falls inside, or the span wholly covers the range.
			return dateRange == null || dateRange.Contains(dateStart) || dateRange.Contains(dateEnd) || (dateStart < dateRange.Start && dateEnd > dateRange.End);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DateRange GetDateRange()
		{
			// The current time is read once so that start and end in every branch share the same
			// instant; DateTime.Now is local time.
			DateTime now = DateTime.Now;
			if (this.Today)
			{
				return new DateRange(DateTime.Today, now);
			}
			if (this.Yesterday)
			{
				// Yesterday runs from midnight yesterday to midnight today, not up to the present
				// moment.
				return new DateRange(DateTime.Today.AddDays(-1.0), DateTime.Today);
			}
			if (this.ThisWeek)
			{
				// The week start comes from StartOfWeek with Monday passed in, and the range runs
				// up to now.
				return new DateRange(now.StartOfWeek(DayOfWeek.Monday), now);
			}
			if (this.LastWeek)
			{
				// LastWeek is a rolling seven days back from now, not the previous calendar week:
				// at Wednesday 15:00 it starts at the previous Wednesday 15:00.
				return new DateRange(now.AddDays(-7.0), now);
			}
			if (this.ThisMonth)
			{
				return new DateRange(new DateTime(now.Year, now.Month, 1), now);
			}
			if (this.LastMonth)
			{
				// LastMonth is also rolling; AddMonths clamps to the month's last day, so from the
				// 31st of March it starts on the last day of February.
				return new DateRange(now.AddMonths(-1), now);
			}
			if (ThisYear)
				return new DateRange(new DateTime(now.Year, 1, 1), now);
			if (LastYear)
				return new DateRange(now.AddYears(-1), now);
			if (IsLastHoursSelected)
				return new DateRange(now.AddHours((double)(-(double)this.LastHoursCount)), now);
			// For example, LastDaysCount 3 at noon starts three days earlier at noon, keeping the
			// time of day.
			if (IsLastDaysSelected)
				return new DateRange(now.AddDays(-LastDaysCount), now);

			if (IsSpecificDatesSelected)
			{
				// An end at midnight (seconds are not checked) is read as a date only and pushed
				// one day on, so that whole end day is included: an end of midnight on the 10th
				// becomes midnight on the 11th.
				if (DateEnds.Hour == 0 && DateEnds.Minute == 0)
					return new DateRange(DateStarts, DateEnds.AddDays(1));

				return new DateRange(DateStarts, DateEnds);
			}
			// AllTime is checked last, so any other flag set alongside it takes precedence.
			if (AllTime)
				return new DateRange(DateTime.MinValue, DateTime.MaxValue);

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(ReportDateRange other)
		{
			// Counts and dates are compared even when the selected mode ignores them, so two
			// selections giving the same range can compare unequal.
			return this.AllTime == other.AllTime &&
			       (this.Today == other.Today &&
			        (this.Yesterday == other.Yesterday && this.ThisWeek == other.ThisWeek &&
			         (this.LastWeek == other.LastWeek && this.ThisMonth == other.ThisMonth &&
			          (this.LastMonth == other.LastMonth && this.ThisYear == other.ThisYear))))
			       && (this.LastYear == other.LastYear && this.IsLastHoursSelected == other.IsLastHoursSelected &&
			           (this.IsLastDaysSelected == other.IsLastDaysSelected &&
			            this.IsSpecificDatesSelected == other.IsSpecificDatesSelected))
			       && (this.LastHoursCount == other.LastHoursCount && this.LastDaysCount == other.LastDaysCount &&
			           (this.DateStarts == other.DateStarts && this.DateEnds == other.DateEnds));
		}
	}
}
