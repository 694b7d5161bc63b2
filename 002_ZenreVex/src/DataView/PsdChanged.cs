/*
 * PsdChanged is a Prism CompositePresentationEvent; its payload, PsdChangedEventArgs, carries one
 * player, that player's game type and option, the ids of the changed filters and the
 * PlayersStatisticsData.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;
using ZenreVex.Model;
using NicknameRoom = ZenreVex.Poker.NicknameRoom;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Тип события о смене настроек фильтров и игроков
    /// </summary>
    public class PsdChanged : CompositePresentationEvent<PsdChangedEventArgs>
    {
    }

    public class PsdChangedEventArgs
    {
        public NicknameRoom Player;
        public Poker.GameType GameType;
        public GameTypeOption GameTypeOption;
        public List<int> ChangedFiltersIds;
        public PlayersStatisticsData Psd;
    }
}
