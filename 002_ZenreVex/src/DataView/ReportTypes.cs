namespace ZenreVex.DataView
{
    /// <summary>
    /// The kinds of report pages; saved as keys of the filters and date ranges in ConfigReports,
    /// so new values go at the end.
    /// </summary>
    public enum ReportTypes
    {
        Positions,
        PositionsFullRing,
        MultiTable,
        Rooms,
        Results,
        FishCount,
        StackSizes,
        Graphs,
        BbAmount,
        BuyIns,
        LastTournaments,
        TournamentsResults
    }
}
