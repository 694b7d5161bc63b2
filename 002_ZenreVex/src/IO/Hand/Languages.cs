namespace ZenreVex.IO.Hand
{
    /// <summary>
    /// Languages the program can be shown in; English is the default.
    /// </summary>
    public enum Languages
    {
        English,
        Русский
    }
}
