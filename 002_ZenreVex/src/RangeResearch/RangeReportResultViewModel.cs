using Common;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built range report's result as its tab shows it: how many players were looked at, found
    /// and loaded, and the players found.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool _isSelected;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
        }

        public RangeReportResult Result { get; }

        public int PlayersProcessed => Result.Header?.PlayersProcessed ?? 0;

        public int PlayersFound => Result.Header?.PlayersFound ?? 0;

        public int PlayersLoaded => Result.Header?.PlayersLoaded ?? 0;

        public List<NicknameRoom> FoundPlayers => Result.Data?.FoundPlayers;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
