namespace ZenreVex.Hud
{
    /// <summary>
    /// Finds the name the hero is logged in with at a room; null when it cannot be found.
    /// </summary>
    public interface IHeronameProvider
    {
        string GetHeroname();
    }
}
