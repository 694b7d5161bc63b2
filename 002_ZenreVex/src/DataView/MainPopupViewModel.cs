namespace ZenreVex.DataView
{
    /// <summary>
    /// Data context of the main statistics popup: the player's statistics and the context they
    /// are shown in.
    /// </summary>
    public class MainPopupViewModel
    {
        public StatisticsViewData Data { get; set; }
        public StatisticsViewContext Context { get; set; }

        public string Nickname => Data?.Nickname;
    }
}
