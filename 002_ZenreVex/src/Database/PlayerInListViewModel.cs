/*
 * Represents one player row in a players list. Update fills the row from hands data, base stats
 * and a notes flag. The two HitsFilter overloads decide whether the row passes a cash or a
 * tournament players filter by checking each of the filter's ranges against the row's stats. Most
 * bound properties raise change notifications so the list refreshes when they are replaced.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;
using System;

namespace ZenreVex.Database
{
    public class PlayerInListViewModel : ObservableObject
    {
	    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
	    {
		    // Nickname and room come from handsData.Player, so handsData and its Player must not
		    // be null.
		    Nickname = handsData.Player.Nickname;
		    Room = handsData.Player.Room;
		    HandsData = handsData;
		    BaseStats = baseStats;
		    HasNotes = hasNotes;
	    }

        /// <summary>
        /// Unlike HandsData, BaseStats, HasNotes and ColorMarker, Nickname and Room raise no
        /// PropertyChanged when set.
        /// </summary>
        public string Nickname
        {
	        [MethodImplAttribute(MethodImplOptions.NoInlining)]
	        get { return _nickname; }
	        [MethodImplAttribute(MethodImplOptions.NoInlining)]
	        set { _nickname = value; }
        }

	    public Rooms Room
        {
	        [MethodImplAttribute(MethodImplOptions.NoInlining)]
	        get { return _room; }
	        [MethodImplAttribute(MethodImplOptions.NoInlining)]
	        set { _room = value; }
        }

		public PlayerHandsData HandsData
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return _handsData; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				_handsData = value;
				RaisePropertyChanged("HandsData");
			}
		}

	    public BaseStats BaseStats
	    {
		    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		    get { return _baseStats; }
		    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		    set
		    {
			    _baseStats = value;
			    RaisePropertyChanged("BaseStats");
		    }
	    }

		public bool HasNotes
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return _hasNotes; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				_hasNotes = value;
				RaisePropertyChanged("HasNotes");
			}
		}

	    /// <summary>
	    /// ColorMarker is not set by Update and must be assigned separately.
	    /// </summary>
	    public ColorMarkerViewModel ColorMarker
	    {
		    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		    get { return _colorMarker; }
		    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		    set
		    {
			    _colorMarker = value;
			    RaisePropertyChanged("ColorMarker");
		    }
	    }

	    /// <summary>
	    /// Checks ranges in order and returns false at the first miss; a null filter accepts every
	    /// row. Missing BaseStats or WinningsSummary count as 0, so a player without base stats
	    /// passes the VPIP check only if the range contains 0. HandsData itself must be non-null.
	    /// </summary>
	    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public bool HitsFilter(PlayersCashFilter filter)
        {
            if (filter == null)
                return true;
            if (!filter.VpipRange.Contains(BaseStats?.Vpip ?? 0))
                return false;
            if (!filter.PfrRange.Contains(BaseStats?.Pfr ?? 0))
                return false;
            // Only cash hands are counted here, not the combined HandsCount.
            if (!filter.HandsRange.Contains(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0))
                return false;
            if (!filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0))
                return false;
            if (!filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0))
                return false;
            if (!filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0))
                return false;
            if (!filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0))
                return false;
            return filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0);
        }

	    /// <summary>
	    /// Same scheme as the cash overload but reads the tournament winnings data, checking ROI
	    /// and completed tournament count instead of win rates and EV.
	    /// </summary>
	    [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public bool HitsFilter(PlayersTournametnsFilter filter)
	    {
		    if (filter == null)
			    return true;
		    if (!filter.VpipRange.Contains(BaseStats?.Vpip ?? 0))
			    return false;
		    if (!filter.PfrRange.Contains(BaseStats?.Pfr ?? 0))
			    return false;
		    if (!filter.HandsRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0))
			    return false;
		    if (!filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0))
			    return false;
		    if (!filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.Roi ?? 0))
			    return false;
		    return filter.TournamentsCountRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0);
	    }

        private string _nickname;

        private Rooms _room;

        private PlayerHandsData _handsData;

        private BaseStats _baseStats;

        private bool _hasNotes;

        private ColorMarkerViewModel _colorMarker;
    }
}
