/*
 * Parses an MPN-style table title into flags and a table name: each keyword the reader finds sets
 * its flag, and any title without "Omaha" counts as Hold'em. Tourney titles take the name after
 * the last dash; other titles take the segment that starts after the dash before the last one.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess.Parsers;
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleDataHelperMPN : ITableTitleDataHelper
	{
		// example: "Cap Fixed - Redwood (35 Sec) 0 Plays - $20.00 6-Max No Ante $0.05/$0.10 USD - Hold'em"
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			TableTitleData res = new TableTitleData { TableTitle = tableTitle };

			new StringReader(tableTitle)

			.On("Cap", r => res.IsCap = true)
			.On("Omaha", r => res.IsOmaha = true)
			.On("Fixed", r => res.IsLimit = true)
			.On("Pot Limit", r => res.IsPotLimit = true)
			.On("Table ", r => res.IsTourney = true)
			.On("Blaze", r => res.IsZoom = true);

			res.IsHoldem = !res.IsOmaha;

			res.TableName = res.IsTourney
				? tableTitle.FromLastToEnd("-").Trim()
				: new StringReader(tableTitle)
					.SkipTo(tableTitle.LastIndexOf('-', tableTitle.LastIndexOf('-') - 1))
					.Skip(1)
					.ReadUntil('-')
					.Trim();

			return res;
		}
	}
}
