using System;
using System.Collections.Generic;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Runs SQL on the main database (ConnectionProvider), one connection per call.
    /// </summary>
    public static class QueryExtensions
    {
        public static int ExecuteNonQuery(this string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return conn.ExecuteNonQuery(sql, parameters);
        }

        public static object ExecuteScalar(this string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return conn.ExecuteScalar(sql, parameters);
        }

        /// <summary>
        /// Reads every row with read; the rows are read in full before the connection closes.
        /// </summary>
        public static List<T> ExecuteQuery<T>(this string sql, Func<NpgsqlDataReader, T> read, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return conn.ExecuteQuery(sql, read, parameters);
        }

        public static int ExecuteNonQuery(this NpgsqlConnection conn, string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlCommand cmd = CreateCommand(conn, sql, parameters))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row or it holds NULL.
        /// </summary>
        public static object ExecuteScalar(this NpgsqlConnection conn, string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlCommand cmd = CreateCommand(conn, sql, parameters))
            {
                object value = cmd.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        public static List<T> ExecuteQuery<T>(this NpgsqlConnection conn, string sql, Func<NpgsqlDataReader, T> read, params NpgsqlParameter[] parameters)
        {
            var result = new List<T>();
            using (NpgsqlCommand cmd = CreateCommand(conn, sql, parameters))
            using (NpgsqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                    result.Add(read(dr));
            }
            return result;
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection conn, string sql, NpgsqlParameter[] parameters)
        {
            var cmd = new NpgsqlCommand(sql, conn);
            if (parameters != null)
                cmd.Parameters.AddRange(parameters);
            return cmd;
        }
    }
}
