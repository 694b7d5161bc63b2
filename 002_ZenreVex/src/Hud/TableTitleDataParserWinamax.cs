using System;
using Common;
using ZenreVex.ParseAndProcess.Parsers;
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleDataParserWinamax : ITableTitleDataHelper
	{
		// example for 3: "Table 3 - NLH - 6-Max - KOEA Adelaide - 1,500 - NL Hold_em/6-Max/â¬1.50 + â¬0.45 + â¬0.05 STT/TargetClock Knockout - Instant"
		public TableTitleData GetData(string tableTitle)
		{
			TableTitleData res = new TableTitleData { TableTitle = tableTitle };

			new StringReader(tableTitle)
				.ReadUntil('/'/*{NLH}-{6-Max}-{KOEA Adelaide} - {1,500} - {NL Hold'em} / {6-Max} / {â‚¬1.50 + â‚¬0.45 + â‚¬0.05 STT} / {TargetClock Knockout} - {Instant}*/, x => res.TableName = x.Trim())
				.On("Omaha", x => res.IsOmaha = true)
				.On("Tournament", x => res.IsTourney = true);

			return res;
		}
	}
}
