/*
 * PsdCache implements this, returning cached statistics it loads on first request.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public interface IPlayerStatisticsDataProvider
    {
        PlayersStatisticsData GetPsd(NicknameRoom player);
    }
}
