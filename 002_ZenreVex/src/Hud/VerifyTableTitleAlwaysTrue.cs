namespace ZenreVex.Hud
{
    /// <summary>
    /// For rooms whose table windows show no other titles: every title is accepted.
    /// </summary>
    public class VerifyTableTitleAlwaysTrue : IVerifyTableTitle
    {
        public bool Verify(string tableTitle) => true;
    }
}
