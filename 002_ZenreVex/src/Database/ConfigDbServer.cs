using System;
using System.IO;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Where the main database lives: the program's own server on this machine (the default) or a
    /// custom server the user picked, and the database's name on it.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        private static ConfigDbServer _i;

        /// <summary>
        /// The program's own server: this machine's PostgreSQL, reached with the role that
        /// .ci/postgres.sh creates.
        /// </summary>
        public const string DefaultHost = "127.0.0.1";
        public const int DefaultPort = 5432;
        public const string DefaultUser = "zenrevex";
        public const string DefaultPassword = "zenrevex";
        public const string DefaultDatabaseName = "zenrevex";

        [ProtoMember(1)]
        public ServerConnection BundledServerConnection = new ServerConnection
        {
            Host = DefaultHost,
            Port = DefaultPort,
            User = DefaultUser,
            Password = DefaultPassword
        };

        [ProtoMember(2)]
        public ServerConnection CustomServerConnection;

        [ProtoMember(3, IsRequired = true)]
        public bool IsUsingCustomServer;

        [ProtoMember(4)]
        public string DatabaseName = DefaultDatabaseName;

        /// <summary>
        /// Data directory of the own server, started from here when nothing answers on its
        /// address.
        /// </summary>
        [ProtoMember(5)]
        public string DataDirectory = Path.Combine(Environment.CurrentDirectory, "pgsql", "data");

        /// <summary>
        /// The server in use: the custom one when chosen, otherwise the own one.
        /// </summary>
        public ServerConnection ServerConnection => IsUsingCustomServer && CustomServerConnection != null ? CustomServerConnection : BundledServerConnection;

        string IConnectionProvider.DatabaseName => DatabaseName;

        public static ConfigDbServer I => _i ?? (_i = new ConfigDbServer().Load());
    }
}
