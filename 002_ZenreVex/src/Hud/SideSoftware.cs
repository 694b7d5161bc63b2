namespace ZenreVex.Hud
{
    /// <summary>
    /// Companion programs that send live hand data (captions, table helpers). None, the default,
    /// is a hand read from a hand-history file.
    /// </summary>
    public enum SideSoftware
    {
        None = 0,
        StarsHelper = 1,
        SessionLord = 2,
        StarsCaption = 3,
        PacificCaption = 4,
        PacificCaption2 = 5,
        IPokerTools = 6,
        PartyCaption = 7,
        WPNTools = 8,
        MPNTools = 9,
        FullTiltCaption = 10
    }
}
