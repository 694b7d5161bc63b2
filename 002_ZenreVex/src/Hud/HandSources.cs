namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the hand a HUD is drawn for comes from: live messages of side software, the
    /// auto-import of hand history files, or the replayer.
    /// </summary>
    public enum HandSources
    {
        Dynamic,
        AutoImport,
        Replayer
    }
}
