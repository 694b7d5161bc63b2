namespace ZenreVex.Model
{
    /// <summary>
    /// The bet size ranges a hand analysis counts actions in (HandAnalyzer); the HUD and the
    /// replayer use the default ones.
    /// </summary>
    public interface IActionHitsStatRanges
    {
    }

    public class ActionHitsRanges : IActionHitsStatRanges
    {
    }
}
