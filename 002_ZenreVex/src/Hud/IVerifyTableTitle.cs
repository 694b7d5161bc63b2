namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells whether a window title is that of a poker table whose data can be read from it.
    /// </summary>
    public interface IVerifyTableTitle
    {
        bool Verify(string tableTitle);
    }
}
