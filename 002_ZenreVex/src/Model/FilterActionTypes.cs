namespace ZenreVex.Model
{
    /// <summary>
    /// An action type together with the side that makes it, as the filter editor offers them.
    /// </summary>
    public enum FilterActionTypes
    {
        PlayerBets,
        PlayerCalls,
        PlayerChecks,
        PlayerRaises,
        PlayerFolds,
        VillainBets,
        VillainCalls,
        VillainChecks,
        VillainRaises,
        VillainFolds
    }
}
