namespace Common
{
    /// <summary>
    /// Names the server and the database that the program's queries run against.
    /// </summary>
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }

        string DatabaseName { get; }
    }
}
