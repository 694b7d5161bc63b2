namespace ZenreVex
{
    /// <summary>
    /// The address of the vendor's server, read from the settings on first use.
    /// </summary>
    public static class ServersProvider
    {
        private static ServerInfo _serverInfo;

        public static ServerInfo ServerInfo => _serverInfo ?? (_serverInfo = new ServerInfo().Load());
    }
}
