using System;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Holds the provider of the main database connection, set once at start-up; queries that take
    /// no connection of their own open one here.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider { get; set; }

        /// <summary>
        /// An open connection to the main database.
        /// </summary>
        public static NpgsqlConnection Open()
        {
            IConnectionProvider provider = IConnectionProvider;
            if (provider == null)
                throw new InvalidOperationException("ConnectionProvider.IConnectionProvider is not set");

            return provider.ServerConnection.Open(provider.DatabaseName);
        }
    }
}
