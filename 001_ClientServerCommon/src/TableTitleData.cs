namespace ClientServerCommon
{
    /// <summary>
    /// What a poker table's window title tells about the game: table name, game and limit kind,
    /// cash or tournament, stakes.
    /// </summary>
    public class TableTitleData
    {
        public string TableTitle { get; set; }

        public string TableName { get; set; }

        public bool IsHoldem { get; set; }

        public bool IsOmaha { get; set; }

        public bool IsLimit { get; set; }

        public bool IsPotLimit { get; set; }

        public bool IsTourney { get; set; }

        public bool IsZoom { get; set; }

        public bool IsCap { get; set; }

        public double BBAmount { get; set; }

        public double? BuyIn { get; set; }
    }
}
