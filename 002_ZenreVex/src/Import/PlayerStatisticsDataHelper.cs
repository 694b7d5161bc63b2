/*
 * Applies one player's filter check results to that player's statistics, creating each filter's
 * stat entry the first time it is used.
 */
using System.Collections.Generic;
using ClientServerCommon;
using Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public class PlayerStatisticsDataHelper
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveCheckData(DataModel.PlayersStatisticsData psd, PlayerCheckData playerCheckData)
		{
			DataModel.FilterStatData stat = default;

			// The game type option comes from each check data's own hand, not from an argument.
			// Unlike HandleHand, this neither locks psd nor counts hands.
			foreach (KeyValuePair<int, DataModel.CheckFilterData> pair in playerCheckData.FilterDatas)
			{
				stat = psd.GetFilterStatDataOrCreate(pair.Key, pair.Value.Hand.GameTypeOption.Id);

				psd.UpdateFilterStat(stat, pair.Value);
			}
		}
	}
}
