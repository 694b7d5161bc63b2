using System.Collections.Generic;
using System.Text;
using Common;
using Npgsql;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// Collects players' base stats and writes them to the players table in one statement: new
    /// players are added, stored ones are left alone. UpdatePlayersCash writes updates instead.
    /// </summary>
    public class InsertPlayersCash
    {
        private readonly StringBuilder rows = new StringBuilder();
        private readonly List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
        private int rowsCount;

        public virtual void Add(Player player)
        {
            GetBulkStr(player);
        }

        /// <summary>
        /// Adds the player's row to the statement; its values go as parameters.
        /// </summary>
        public virtual void GetBulkStr(Player player)
        {
            int i = rowsCount++;
            if (i > 0)
                rows.Append(",\n");
            rows.Append($"(@r{i}, @n{i}, @vc{i}, @pc{i}, @vo{i}, @lc{i}, @lo{i}, @h{i})");
            parameters.Add(new NpgsqlParameter("r" + i, (int)player.Room));
            parameters.Add(new NpgsqlParameter("n" + i, player.Nickname));
            parameters.Add(new NpgsqlParameter("vc" + i, player.BaseStats.VpipCases));
            parameters.Add(new NpgsqlParameter("pc" + i, player.BaseStats.PfrCases));
            parameters.Add(new NpgsqlParameter("vo" + i, player.BaseStats.VpipOpps));
            parameters.Add(new NpgsqlParameter("lc" + i, player.BaseStats.LimpCases));
            parameters.Add(new NpgsqlParameter("lo" + i, player.BaseStats.LimpOpps));
            parameters.Add(new NpgsqlParameter("h" + i, player.BaseStats.Hands));
        }

        /// <summary>
        /// Runs the statement of GetQuery, if there is one, and starts a new one.
        /// </summary>
        public virtual void Execute()
        {
            string sql = GetQuery();
            if (sql != null)
                sql.ExecuteNonQuery(parameters.ToArray());

            rows.Clear();
            parameters.Clear();
            rowsCount = 0;
        }

        /// <summary>
        /// The insert of the collected rows, or null when none was added.
        /// </summary>
        public virtual string GetQuery()
        {
            if (rowsCount == 0)
                return null;

            return "INSERT INTO players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands) VALUES\n"
                + rows + "\nON CONFLICT (room_id, nickname) DO NOTHING";
        }
    }
}
