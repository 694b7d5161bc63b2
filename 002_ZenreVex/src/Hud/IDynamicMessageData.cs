namespace ZenreVex.Hud
{
    /// <summary>
    /// One parsed live hand message: its kind, the hand it belongs to, the table window and the
    /// text it was read from.
    /// </summary>
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }
        long GameNumber { get; set; }
        nint TableHwnd { get; set; }
        string OriginalMessage { get; set; }
    }
}
