using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// A database of another tracker (or of the program's older version) that hands are imported
    /// from.
    /// </summary>
    public interface ISideTrackerService
    {
        DatabaseTypes DatabaseType { get; }

        /// <summary>
        /// Whether the connected database has this tracker's tables.
        /// </summary>
        bool VerifyDatabaseType(NpgsqlConnection conn);

        /// <summary>
        /// Texts of the hand histories played from minDatePlayed on.
        /// </summary>
        IEnumerable<string> GetAllHands(DateTime minDatePlayed);
    }
}
