namespace ZenreVex.Hud
{
    /// <summary>
    /// What a HUD is drawn over: a poker client's table or the replayer.
    /// </summary>
    public enum TableHudType
    {
        Table,
        Replayer
    }
}
