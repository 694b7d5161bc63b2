/*
 * Packs one player's view of one poker hand into a compact struct that protobuf serializes for
 * reports. FromHand reads a Hand, the PlayerInHand and a stats repository, stores cash amounts as
 * integer hundredths, and writes everything else through properties that pack small values into
 * two long fields, BitData and FilterData, at fixed bit offsets. Each packed property reads and
 * writes only its own slice through BitHelper, so the offsets must stay disjoint and must not move
 * once data has been stored. CompareTo orders records by date, and DollarToUnits converts a stored
 * integer amount using configured currency ratios.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// The ProtoMember numbers are the wire tags, and stored data is matched back to fields by
	/// number, so an existing number must not be changed or reused.
	/// </summary>
	[ProtoContract]
	public struct ReportHandData : IComparable<ReportHandData>
	{
		[ProtoMember(1)] public DateTime Date;
		[ProtoMember(2)] public int HandId;
		/// <summary>
		/// For cash hands this field, BBAmount, AllInEvDiff and InitialStackSize are in hundredths,
		/// because FromHand multiplies by 100 and rounds; for tournaments they are whole chips.
		/// </summary>
		[ProtoMember(3)] public int AmountWon;
		[ProtoMember(4)] public int AllInEvDiff;
		/// <summary>
		/// Holds the hash code of the table name rather than the name itself, so the name cannot be
		/// read back from it.
		/// </summary>
		[ProtoMember(5)] public int TableNameMask;
		[ProtoMember(6)] public int BBAmount;
		[ProtoMember(7)] public int InitialStackSize;
		[ProtoMember(8)] public byte MaxFishVpip;
		/// <summary>
		/// Bit layout, with width as the second BitHelper argument and offset as the third: 0 zoom,
		/// 1 cap, 2 limit, 3 to 12 fish positions, 13 to 16 hero position, 17 to 20 older room
		/// field, 21 to 23 table size, 24 to 26 initial player count, 27 showdown, 28 tourney, 29
		/// pot limit, 30 to 32 currency, 33 and 34 the ten-player flags, 35 Omaha, 36 to 42 room.
		/// </summary>
		[ProtoMember(9)] public long BitData;//long inside
		[ProtoMember(10)] public int TournamentId;
		/// <summary>
		/// Bit layout: 0 to 4 preflop row, 5 to 10 flop, 11 to 16 turn, 17 to 22 river, 23 to 38
		/// hole cards cell, 39 and 40 last street, 41 to 43 all-in street, 44 and 45 flop position,
		/// 46 won, 47 to 50 preflop facing, 51 and 52 flop player count, 53 out-of-queue blinds, 54
		/// to 57 first raiser.
		/// </summary>
		[ProtoMember(11)] public long FilterData;//long inside


		public bool IsZoom //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 0); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 0, value);
		}

		public bool IsCap //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 1); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 1, value);
		}

		public bool IsLimit //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 2); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 2, value);
		}

		public int FishCount
		{
			// Counts the set bits in the fish mask, so each non-regular player's position flag
			// adds one.
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBitsCount((int)FishPositions, true);
		}
		

		public Positions FishPositions //10 bits
		{
			// A Positions mask of up to ten flags, built in FromHand by OR-ing together the
			// positions of all non-regular players.
			[MethodImpl(MethodImplOptions.NoInlining)] get => (Positions) BitHelper.GetBits(BitData, 10, 3);
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBits(BitData, (int) value, 10, 3);
		}
		
		public Positions Position //4 bits
		{
			// Stores only the bit index of a single position flag: setting 1 << 5 writes 5, and
			// the getter rebuilds 1 << 5. A value with several flags set is reduced by the
			// logarithm to one index.
			[MethodImpl(MethodImplOptions.NoInlining)] get => (Positions)(1 << (int)BitHelper.GetBits(BitData, 4, 13));
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBits(BitData, (int)Math.Log((int)value, 2), 4, 13);
		}
		
		public int TableSize //4 bits
		{
			// Sizes 2 to 9 fit the 3-bit field as the value minus 2, so 6 is stored as 4. Size 10
			// would need 8, so it is kept as the flag at bit 33, which the getter checks first.
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 33) 
				? 10 : (int)BitHelper.GetBits(BitData, 3, 21) + 2;
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				if (value != 10)
					BitData = BitHelper.SetBits(BitData, value - 2, 3, 21);
				else
					BitData = BitHelper.SetBool(BitData, 33, true);
			}
		}
		
		public int InitialPlayersCount //4 bits
		{
			// Uses the same encoding as TableSize, with its own 3-bit field at offset 24 and its
			// ten-player flag at bit 34.
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 34) 
				? 10 : (int)BitHelper.GetBits(BitData, 3, 24) + 2;
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				if (value != 10)
					BitData = BitHelper.SetBits(BitData, value - 2, 3, 24);
				else
					BitData = BitHelper.SetBool(BitData, 34, true);
			}
		}

		public bool WentToSd //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 27);
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 27, value);
		}
		
		public bool IsTourney //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 28); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 28, value);
		}

		public bool IsPotLimit //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 29); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 29, value);
		}

		public Currencies Currency //3 bit
		{
			// FromHand writes this only for cash hands, so for tournaments these bits stay 0.
			[MethodImpl(MethodImplOptions.NoInlining)] get => (Currencies) BitHelper.GetBits(BitData, 3, 30);
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBits(BitData, (long)value, 3, 30 );
		}

		public bool IsOmaha //1 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(BitData, 35); 
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBool(BitData, 35, value);
		}

		public int ConverterRoomId //7 bit
		{
			// Reads the same 7 bits as Room, without the fallback to the older field.
			[MethodImpl(MethodImplOptions.NoInlining)] get => (int) BitHelper.GetBits(BitData, 7, 36);
			[MethodImpl(MethodImplOptions.NoInlining)] set => BitData = BitHelper.SetBits(BitData, value, 7, 36);
		}
		
		public Rooms Room //7+4 bits
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// A non-zero 7-bit room id is used first; when it is 0, the older 4-bit field at
				// offset 17 is read instead. The setter writes only the 7-bit field.
				var roomIDOMore = BitHelper.GetBits(BitData, 7, 36);
				return roomIDOMore == 0 ? (Rooms) BitHelper.GetBits(BitData, 4, 17) : (Rooms)roomIDOMore;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set => BitData = BitHelper.SetBits(BitData, (long)value, 7, 36);
		}


		/// <summary>
		/// Undoes the hundredths scaling for cash, so a stored 50 gives 0.5; a tournament value of
		/// 50 stays 50 chips.
		/// </summary>
		public double BbAmountInDollarsOrChips => IsTourney ? BBAmount: BBAmount / 100.0;
		/// <summary>
		/// Both fields use the same units, so the scaling cancels out. A BBAmount of 0 gives
		/// infinity or NaN through double division rather than an exception.
		/// </summary>
		public double AmountWonInBb => (double)AmountWon/BBAmount;
		
		public PreflopActionRows PreflopActionRow //5 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PreflopActionRows) BitHelper.GetBits(FilterData, 5, 0);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 5, 0);
		}

		public PostflopActionRows FlopActionRow //6 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PostflopActionRows) BitHelper.GetBits(FilterData, 6, 5);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 5);
		}
		
		public PostflopActionRows TurnActionRow //6 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PostflopActionRows) BitHelper.GetBits(FilterData, 6, 11);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 11);
		}

		public PostflopActionRows RiverActionRow //6 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PostflopActionRows) BitHelper.GetBits(FilterData, 6, 17);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 17);
		}

		public int HoleCardsCellNmb //16 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (int) BitHelper.GetBits(FilterData, 16, 23);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, value, 16, 23);
		}

		public Streets LastStreet //2bit
		{
			// The 2-bit field stores 0 as 0 and any other street as its value minus 2, and reads a
			// non-zero n back as n plus 2, so a stored 1 becomes 3. Only street values 0 and 3 to
			// 5 come back unchanged.
			[MethodImpl(MethodImplOptions.NoInlining)] get =>(Streets) ((int)BitHelper.GetBits(FilterData, 2, 39) == 0? 0: 2 + BitHelper.GetBits(FilterData, 2, 39));
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = (int)value == 0? BitHelper.SetBits(FilterData, 0, 2, 39): BitHelper.SetBits(FilterData, (int)value - 2, 2, 39);
		}

		public Streets? AllInStreet //2bit
		{
			// Bit 41 marks that an all-in street is present, and without it the getter returns
			// null. The street itself uses the LastStreet encoding in bits 42 and 43.
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(FilterData, 41)
				? (Streets) ((int)BitHelper.GetBits(FilterData, 2, 42) == 0
					? 0
					: 2 + BitHelper.GetBits(FilterData, 2, 42)) 
				: (Streets?) null;
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				if (value != null)
				{
					FilterData = BitHelper.SetBool(FilterData, 41, true);
					// Math.Max keeps a street value below 2 from writing a negative number into
					// the field.
					FilterData = BitHelper.SetBits(FilterData, Math.Max(0, (int) value - 2), 2, 42);
				}
				else
				{
					// Clears the presence flag and both value bits in one 3-bit write.
					FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
				}
			} 
		}
		
		public bool IsInPositionFlop //1bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(FilterData, 44);
			[MethodImpl(MethodImplOptions.NoInlining)] set => FilterData = BitHelper.SetBool(FilterData, 44, value);
		}
		
		public bool IsOutOfPositionFlop //1bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(FilterData, 45);
			[MethodImpl(MethodImplOptions.NoInlining)] set => FilterData = BitHelper.SetBool(FilterData, 45, value);
		}

		public bool WonHand //1bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(FilterData, 46);
			[MethodImpl(MethodImplOptions.NoInlining)] set => FilterData = BitHelper.SetBool(FilterData, 46, value);
		}

		public PreflopActionFacing PreflopActionFacing//4 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PreflopActionFacing) BitHelper.GetBits(FilterData, 4, 47);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 4, 47);
		}

		public PlayersCountOnFlop PlayersCountOnFlop //2 bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => (PlayersCountOnFlop) BitHelper.GetBits(FilterData, 2, 51);
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(FilterData, (long)value, 2, 51);
		}
		
		public bool SomeonePostedBlindsOutOfQueue //1bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => BitHelper.GetBoolFromBits(FilterData, 53);
			[MethodImpl(MethodImplOptions.NoInlining)] set => FilterData = BitHelper.SetBool(FilterData, 53, value);
		}

		public Positions? PositionOfFirstRaiser //3bit + 1 bit positive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Stored as the bit index plus 1, so that 0 can mean no raiser: flag 1 << 0 is
				// stored as 1 and flag 1 << 3 as 4. Four bits allow indexes up to 14.
				int data = (int) BitHelper.GetBits(FilterData, 4, 54);
				return data == 0 ? (Positions?) null : (Positions)(1 << (data-1));
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set =>FilterData = BitHelper.SetBits(
				FilterData,
				value != null ? (int)Math.Log((int) value,2) + 1: 0,
				4,
				54);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId, PlayersBaseStatsRepository baseStatsRepository)
		{
			// Cash amounts are multiplied by 100 and rounded so that cents are kept as integers;
			// tournament amounts are cast to int, which drops any fraction.
			var result = new ReportHandData
			{
				Date = hand.DatePlayed,
				HandId = handId,
				AmountWon = hand.IsTourney ? (int)player.AmountWonInHand : (int)(player.AmountWonInHand * 100).Rounded(),
				AllInEvDiff = hand.IsTourney ? (int)player.AllInEvDiff : (int) (player.AllInEvDiff * 100).Rounded(),
				WentToSd = player.WentToSd,
				TableNameMask = hand.TableName.GetHashCode(),
				BBAmount = hand.IsTourney ? (int)hand.BBAmount : (int) (hand.BBAmount * 100).Rounded(),
				TableSize = (byte)hand.TableSize,
			};
			
			result.Position = player.Position;
			result.InitialStackSize = hand.IsTourney ? (int)player.InitialStacksize : (int) (player.InitialStacksize * 100).Rounded();
			result.IsZoom = hand.IsZoom;
			result.IsCap = hand.IsCap;
			result.IsLimit = hand.IsLimit;
			result.InitialPlayersCount = (byte)hand.Players.Count;
			result.PreflopActionRow = player.PreflopActionRow;
			result.FlopActionRow = player.FlopActionRow;

			result.Room = hand.Room;

			// Tournament hands get the tourney flag and id, and cash hands get a currency instead,
			// so this method never sets both in one record.
			if (hand.IsTourney)
			{
				result.IsTourney = true;
				result.TournamentId = hand.TournamentInfo.TournamentId;
			}
			else
			{
				result.Currency = hand.Currency;
			}
			
			result.TurnActionRow = player.TurnActionRow;
			result.RiverActionRow = player.RiverActionRow;
			result.PreflopActionFacing = player.PreflopActionFacing;
			// A player without known pocket cards gets cell 0.
			result.HoleCardsCellNmb = player.PocketCards?.GetPreflopCellNmb() ?? 0;
			result.LastStreet = player.LastActionStreet;
			result.AllInStreet = player.AlmostAllinStreet;
			result.IsInPositionFlop = player.IsInPositionFlop;
			result.IsOutOfPositionFlop = player.IsOutOfPositionFlop;
			result.WonHand = player.IsWinner;
			// A null player list for the flop counts as 0 players.
			result.PlayersCountOnFlop = PlayersCountOnFlopHelper.ToPlayersCountOnFlop(hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0);
			result.SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue;
			result.PositionOfFirstRaiser = hand.PositionOfFirstRaiser;
			
			var fishPositions = (Positions)0;
			var maxFishVpip = 0.0;
			// Every non-regular player adds a position flag to the mask, even without stats; only
			// players whose stats are found can raise the maximum VPIP.
			foreach (var p in hand.Players.Where(x => !x.IsReg))
			{
				fishPositions |= p.Position;
				BaseStats baseStats = baseStatsRepository.Get(p.Nickname, hand.Room);
				if (baseStats != null && baseStats.Vpip > maxFishVpip)
				{
					maxFishVpip = baseStats.Vpip;
				}
			}
			result.FishPositions = fishPositions;
			// The cast to byte drops the fraction, so a VPIP of 37.8 is stored as 37.
			result.MaxFishVpip = (byte)maxFishVpip;
			
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(ReportHandData other)
		{
			// Never returns 0: two records with equal dates compare as 1 in both directions, so a
			// sort never treats them as equal.
			var dateComparison = Date.CompareTo(other.Date);
			return dateComparison == 0 ? 1 : dateComparison;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DollarToUnits(int amount, AmountUnits units)
		{
			// USD and chip amounts pass through unchanged. EUR and GBP are divided by the
			// configured ratio, so 100 with a ratio of 1.25 gives 80. Any other unit throws.
			switch (units)
			{
				case AmountUnits.Usd: return amount;
				case AmountUnits.EUR: return amount / ConfigCurrencies.I.EuroToUsdRatio;
				case AmountUnits.GBP: return amount / ConfigCurrencies.I.PountToUsdRatio;
				case AmountUnits.Chip: return amount;
			}
			throw new ArgumentOutOfRangeException(nameof(units));
		}
	}
}
