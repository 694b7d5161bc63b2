/*
 * Collects distinct players and writes their base statistics back to the players table with one
 * UPDATE statement. Add records each player both in the base class and in a local set. Execute
 * runs the base execution only when that set is non-empty, then empties it. GetQuery turns the set
 * into a VALUES list joined on room and nickname.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using Npgsql;
using System.Text;
using System;
using ZenreVex.DataModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    public class UpdatePlayersCash : InsertPlayersCash
    {
        private HashSet<Player> updatePlayersCash = new HashSet<Player>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Add(Player player)
        {
            base.Add(player);

            // A HashSet already ignores duplicates, so this check only skips the second lookup.
            if (this.updatePlayersCash.Contains(player)) return;
            this.updatePlayersCash.Add(player);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetBulkStr(Player player)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute()
        {
            // Returning early keeps an empty VALUES list from reaching GetQuery, which would
            // produce invalid SQL.
            if (this.updatePlayersCash.Count <= 0) return;

            base.Execute();
            this.updatePlayersCash.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("\r\nUPDATE players SET\r\nvpip_cases =insvalues.vpip_cases,\r\npfr_cases = insvalues.pfr_cases,\r\nvpip_opps = insvalues.vpip_opps,\r\nlimp_cases = insvalues.limp_cases,\r\nlimp_opps = insvalues.limp_opps,\r\nhands = insvalues.hands\r\nFROM( VALUES\r\n");
            // The flag puts a comma before every row except the first. Two players give
            // "\n(1,'a',...)" and then ",\n(2,'b',...)".
            bool flag = false;
            foreach (Player player in this.updatePlayersCash)
            {
                if (flag)
                {
                    stringBuilder.Append(",\n(");
                }
                else
                {
                    stringBuilder.Append("\n(");
                    flag = true;
                }

                stringBuilder.Append((int)player.Room);
                stringBuilder.Append(",\'");
                // The nickname goes through ReplacePgChars before it is wrapped in single quotes.
                // The numeric columns are appended as plain numbers.
                stringBuilder.Append(player.Nickname.ReplacePgChars());
                stringBuilder.Append("\',");
                stringBuilder.Append(player.BaseStats.VpipCases);
                stringBuilder.Append(",");
                stringBuilder.Append(player.BaseStats.PfrCases);
                stringBuilder.Append(",");
                stringBuilder.Append(player.BaseStats.VpipOpps);
                stringBuilder.Append(",");
                stringBuilder.Append(player.BaseStats.LimpCases);
                stringBuilder.Append(",");
                stringBuilder.Append(player.BaseStats.LimpOpps);
                stringBuilder.Append(",");
                stringBuilder.Append(player.BaseStats.Hands);
                stringBuilder.Append(")");
            }

            // The alias column order must match the order of values written for each row above.
            // Rows are matched to the table by room_id and nickname together.
            stringBuilder.Append(") as insvalues (room_id, nickname, vpip_cases, pfr_cases, vpip_opps,limp_cases, limp_opps, hands)\r\nWHERE \r\nplayers.room_id = insvalues.room_id AND players.nickname = insvalues.nickname");
            return stringBuilder.ToString();
        }
    }
}
