using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What the HUD of one table is drawn from for one state of a hand: the hand, where it came
    /// from, the profiles to draw with, and (after an action) each player's dynamic display data
    /// and the display filters their actions hit.
    /// </summary>
    public class HudData
    {
        public Hand Hand;
        public HandSources HandSource;
        public DynamicMessagesSequence DynamicMessage;
        public GameTypeOption GameTypeOption;
        public HudProfile HudProfile;
        public PopupProfile MainPopupProfile;

        /// <summary>
        /// The checks of the display filters of the HUD profile.
        /// </summary>
        public PopupProxy HudPopupProxy;
        public IntPtr TableHwnd;
        public string TableName;

        /// <summary>
        /// True for the state before the first action: no dynamic display data yet.
        /// </summary>
        public bool IsInitialHandState;
        public bool IsEditorsPreview;
        public PlayerInHand PlayerOnPrefferedSeat;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;

        /// <summary>
        /// Display filters hit in this hand, by player nickname.
        /// </summary>
        public Dictionary<string, List<int>> PlayersHitedFilters;
        public TableHudManager TableHudManager;

        public GameType GameType => GameTypeOption?.GameType ?? Hand.GameType;

        public void LogPlayerDynamicDisplayDatas(SessionAdvanced session)
        {
            if (!session.IsOn() || PlayerDynamicDisplayDatas == null)
                return;

            foreach (PlayerDynamicDisplayData data in PlayerDynamicDisplayDatas)
            {
                session.LogMessage($"{data.Player.Nickname}: street={data.CurrentStreet}, folded={data.IsFolded}, heroFolded={data.IsHeroFolded}, " +
                                   $"playersLeft={data.PlayersLeftCount}, effStackBB={data.EffStackOnFirstActionInBB}, " +
                                   $"filters=[{string.Join(",", data.HitedDisplayFiltersIds ?? Enumerable.Empty<int>())}]");
            }
        }
    }
}
