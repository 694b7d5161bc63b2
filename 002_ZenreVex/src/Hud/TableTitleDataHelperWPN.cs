/*
 * Parses a WPN-style table title: the text before the first dash, trimmed, becomes the table name,
 * then keywords set the cap, Omaha, limit, pot-limit and tourney flags. Any title without "Omaha"
 * counts as Hold'em.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleDataHelperWPN : ITableTitleDataHelper
	{
		// example: "Table 85 - Cap Fixed - 5-Max - $12.00 (Ruby) - on 46 - $0.02/$0.05 USD - Hold'em"
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			TableTitleData res = new TableTitleData { TableTitle = tableTitle };

			// With the example title, the name becomes "Table 85".
			new StringReader(tableTitle)

				.ReadUntil('-', x => res.TableName = x.Trim())

				.On("Cap", r => res.IsCap = true)
				.On("Omaha", r => res.IsOmaha = true)
				.On("Fixed", r => res.IsLimit = true)
				.On("Pot Limit", r => res.IsPotLimit = true)
				.On("Table ", r => res.IsTourney = true);

			res.IsHoldem = !res.IsOmaha;

			return res;
		}
	}
}
