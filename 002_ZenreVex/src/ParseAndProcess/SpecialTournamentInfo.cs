namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Room-specific data of special tournament kinds; no reader fills it yet, so hands carry
    /// null.
    /// </summary>
    public class SpecialTournamentInfo
    {
    }
}
