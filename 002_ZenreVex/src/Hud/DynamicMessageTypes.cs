namespace ZenreVex.Hud
{
    /// <summary>
    /// Kind of a live hand message, named by its first field: the start of a hand, a player's
    /// action, or board cards dealt.
    /// </summary>
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal
    }
}
