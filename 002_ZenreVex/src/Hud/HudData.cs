using System;
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What one HUD is drawn from: the hand and where it came from, the table window, the HUD and
    /// popup profiles of the hand's game type with their prepared filters, and, after the first
    /// action, every player's display data and the display filters their actions hit.
    /// </summary>
    public class HudData
    {
        public Hand Hand;
        public HandSources HandSource;
        public GameTypeOption GameTypeOption;

        /// <summary>
        /// The hand has no action yet; PlayerDynamicDisplayDatas is then null.
        /// </summary>
        public bool IsInitialHandState;

        public HudProfile HudProfile;
        public PopupProxy HudPopupProxy;
        public PopupProfile MainPopupProfile;

        public IntPtr TableHwnd;
        public string TableName;

        /// <summary>
        /// The player whose seat the HUD's layout is turned to (the hero, or the player the
        /// replayer shows at the preferred seat).
        /// </summary>
        public PlayerInHand PlayerOnPrefferedSeat;

        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;

        /// <summary>
        /// Nickname to the ids of the display filters the player's actions hit in this hand.
        /// </summary>
        public Dictionary<string, List<int>> PlayersHitedFilters;

        public DynamicMessagesSequence DynamicMessage;
        public TableHudManager TableHudManager;

        /// <summary>
        /// Drawn as the HUD editor's preview in the replayer.
        /// </summary>
        public bool IsEditorsPreview;

        public GameType GameType => GameTypeOption?.GameType;

        public void LogPlayerDynamicDisplayDatas(SessionAdvanced log)
        {
            if (PlayerDynamicDisplayDatas == null)
            {
                log.LogMessage("PlayerDynamicDisplayDatas is null");
                return;
            }

            foreach (var data in PlayerDynamicDisplayDatas)
                log.LogMessage($"{data.Player.Nickname}: street {data.CurrentStreet}, folded {data.IsFolded}, " +
                    $"filters [{string.Join(",", data.HitedDisplayFiltersIds ?? new HashSet<int>())}], players left {data.PlayersLeftCount}");
        }
    }
}
