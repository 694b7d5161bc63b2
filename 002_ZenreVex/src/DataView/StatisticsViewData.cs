/*
 * Holds the inputs one statistics view is built from: player statistics, game type, notes, current
 * hand and stat data.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StatisticsViewData : ICloneable<StatisticsViewData>
	{
		/// <summary>
		/// With no Psd, Player is the default NicknameRoom and Nickname is null.
		/// </summary>
		public NicknameRoom Player => Psd?.Player ?? default;
		public PlayersStatisticsData Psd;
		public int HandsCount;
		public GameTypeOption GameTypeOption;
		public GameTypeStatData GameTypeStatData;
		public List<NoteGroup> NoteGroups;
		public string Nickname => Psd?.Player.Nickname;
		public ZenreVex.ParseAndProcess.Hand CurrentHand;
		public PlayerInHand PlayerInHand;
		public PlayerNotes PlayerNotes;
		public StatData StatData;
		private bool? isReg;
		public bool IsReg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Computed once. PlayerInHand's flag is used when present, otherwise the reg
				// helper is asked, and the result is then cached.
				if (!isReg.HasValue)
					isReg = PlayerInHand?.IsReg ?? Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption);
				return isReg.Value;
			}
		}

		public HashSet<int> FilterIdsWithNotes;
		public PlayerDynamicDisplayData PlayerDynamicDisplayData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatisticsViewData Clone()
		{
			// This is a shallow copy that leaves out PlayerInHand and the cached IsReg, so a clone
			// asks the helper.
			return new StatisticsViewData
			{
				Psd = Psd,
				HandsCount = HandsCount,
				GameTypeOption = GameTypeOption,
				GameTypeStatData = GameTypeStatData,
				NoteGroups = NoteGroups,
				CurrentHand = CurrentHand,
				PlayerNotes = PlayerNotes,
				StatData = StatData
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatisticsViewData WithStatData(StatData statData)
		{
			// Changes this instance rather than a copy.
			StatData = statData;
			return this;
		}
	}
}
