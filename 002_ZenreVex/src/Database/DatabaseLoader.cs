using System;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The database part of start-up: makes the configured server reachable and creates the main
    /// database when it is missing.
    /// </summary>
    public static class DatabaseLoader
    {
        /// <summary>
        /// Pause between attempts to reach a server that does not answer.
        /// </summary>
        public static TimeSpan RetryDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Returns once the configured server accepts a connection. The own server is started from
        /// its data directory when nothing answers on its address. While a server does not answer
        /// the observer is told the connection is lost, and told again once it is back; a server
        /// that answers but refuses the login ends the wait with its error.
        /// </summary>
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            ConfigDbServer config = ConfigDbServer.I;
            ServerConnection sc = config.ServerConnection;

            if (!config.IsUsingCustomServer && !await Task.Run(() => ServerAnswers(sc))
                && !PgBundledServerHelper.IsServerActive(config.DataDirectory, LogSessions.Database))
            {
                observer.OnStatusChanged("Starting database server...");
                await Task.Run(() => PgBundledServerHelper.StartServer(config.DataDirectory, config.BundledServerConnection.Port, LogSessions.Database));
            }

            bool isLost = false;
            while (true)
            {
                try
                {
                    await Task.Run(() => Probe(sc));
                    if (isLost)
                        observer.OnReconnected();
                    return;
                }
                catch (PostgresException e) when (e.SqlState != PostgresErrorCodes.CannotConnectNow)
                {
                    // The server answered and refused; only one still starting up is waited for.
                    throw;
                }
                catch (Exception e) when (e is NpgsqlException || e is TimeoutException)
                {
                    LogSessions.Database.LogException("in DatabaseLoader.LoadAsync, server " + sc.Host + ":" + sc.Port, e);
                    if (!isLost)
                    {
                        isLost = true;
                        observer.OnConnectionLost();
                    }
                }
                await Task.Delay(RetryDelay);
            }
        }

        /// <summary>
        /// Creates the database with its schema unless the server has it.
        /// </summary>
        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection sc, ILoadStatusObserver observer)
        {
            if (await Task.Run(() => PgDatabaseHelper.DatabaseExists(databaseName, sc)))
                return;

            observer.OnStatusChanged("Creating database...");
            await Task.Run(() => DatabaseService.CreateDatabase(sc, databaseName));
        }

        /// <summary>
        /// Opens and closes a connection of its own: a pooled one may be left from a server that
        /// has stopped since.
        /// </summary>
        private static void Probe(ServerConnection sc)
        {
            var builder = new NpgsqlConnectionStringBuilder(sc + "Database=postgres") { Pooling = false };
            using (var conn = new NpgsqlConnection(builder.ConnectionString))
                conn.Open();
        }

        /// <summary>
        /// Whether a server listens at the address, even if it refuses the login.
        /// </summary>
        private static bool ServerAnswers(ServerConnection sc)
        {
            try
            {
                Probe(sc);
                return true;
            }
            catch (PostgresException)
            {
                return true;
            }
            catch (Exception e) when (e is NpgsqlException || e is TimeoutException)
            {
                return false;
            }
        }
    }
}
