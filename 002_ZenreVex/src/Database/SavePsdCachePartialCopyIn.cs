/*
 * Streams players' statistics into player_pdi with a binary COPY, adding each as a new part beside
 * any stored ones. PsdCache later merges the parts in pdi_id order.
 */
using System;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// Adds players' statistics to player_pdi as new parts, streamed with COPY; they are stored
    /// when it is disposed.
    /// </summary>
    public class SavePsdCachePartialCopyIn : IDisposable
    {
        private readonly NpgsqlConnection connection;
        private readonly NpgsqlBinaryImporter importer;

        public SavePsdCachePartialCopyIn()
        {
            connection = ConnectionProvider.Open();
            // Until Dispose, the connection stays in COPY mode and can run no other command.
            importer = connection.BeginBinaryImport("COPY player_pdi (room_id, nickname, pdi, winnings_summary) FROM STDIN (FORMAT BINARY)");
        }

        public void Write(PlayersStatisticsData psd)
        {
            // Values must follow the order of the COPY column list.
            importer.StartRow();
            importer.Write((int)psd.Player.Room, NpgsqlDbType.Integer);
            importer.Write(psd.Player.Nickname, NpgsqlDbType.Text);
            importer.Write(ProtoHelper.SerializeToBytes(psd), NpgsqlDbType.Bytea);
            importer.Write(ProtoHelper.SerializeToBytes(psd.WinnningsSummary), NpgsqlDbType.Bytea);
        }

        public void Dispose()
        {
            try
            {
                // Finishes the COPY so the rows are stored; the finally block still frees the
                // connection if this throws.
                importer.Complete();
            }
            finally
            {
                importer.Dispose();
                connection.Dispose();
            }
        }
    }
}
