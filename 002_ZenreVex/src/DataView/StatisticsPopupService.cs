/*
 * Opens the main statistics popup for a player and reopens it with another profile. ShowMainPopup
 * resolves the player's cached statistics, notes, game type and popup profile, fills in any
 * missing event aggregators on the context, and then either brings forward the player's open main
 * popup or opens a new one. On its way it closes unpinned main popups of other players that it
 * passes. ReopenMainPopup copies an open popup's context with a new profile and mode, closes that
 * window and calls ShowMainPopup, putting the new window at the old position.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class StatisticsPopupService
    {
        #region Static Fields and Constants

        /// <summary>
        /// Resolved once from Workflow in the static constructor and shared by every call.
        /// </summary>
        private static PsdCache psdCache;
        private static PlayerNotesProvider playerNotesProvider;
        private static IProfileForGametypeProvider popupProfileManager;

        #endregion

        #region Constructors

        static StatisticsPopupService()
        {
            psdCache = Workflow.Get<PsdCache>();
            playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            popupProfileManager = Workflow.Get<IProfileForGametypeProvider>();
        }

        #endregion

        #region  Methods

        public void ShowPopupEditorPreview()
        {
        }

        public static void ReopenMainPopup(MainPopupViewModel mainPopupViewModel, GameTypeOption gameType, int profileId, bool isHerosStatisticsMode = false)
        {
            // The profile and mode changes go on the object returned by Clone, not on the Context
            // of the popup being replaced.
            StatisticsViewContext context = mainPopupViewModel.Context.Clone();
            context.PopupProfile = profileId.GetEntity<PopupProfile>();
            context.IsHerosStatisticsMode = isHerosStatisticsMode;
            
            Window currentPopup = AppWindowsHelper.FindWindow(x => (PopupHelper.GetIsMainPopup(x) && PopupHelper.GetPlayer(x).Equals(mainPopupViewModel.Data.Player)));

            // If no main popup is open for this player, nothing is closed or reopened.
            if(currentPopup == null) return;
            
            // The position has to be read before Close so that the new window can take it.
            Point wndPosition = new Point(currentPopup.Left, currentPopup.Top);

            currentPopup.Close();

            string nickname = mainPopupViewModel.Nickname; 
            NicknameRoom player = mainPopupViewModel.Data.Player;
            // The null hand and statistics make ShowMainPopup reload the statistics from the
            // cache.
            Window newPopup = StatisticsPopupService.ShowMainPopup(nickname, player.Room, gameType, context, null, null);
            
            // A stored position of (0, 0) counts as no position, so the new popup keeps its
            // default placement.
            if (newPopup == null || wndPosition.Equals(new Point())) return;
            
            newPopup.Left = wndPosition.X;
            newPopup.Top = wndPosition.Y;
        }

        public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayersStatisticsData psd = null)
        {
            // A blank nickname shows a dialog and returns null without opening anything.
            if (String.IsNullOrWhiteSpace(nickname))
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Undefined player nickname");
                return null;
            }

            NicknameRoom player = nickname.ToNicknameRoom(room);

            if (psd == null)
            {
                psd = psdCache.GetItem(player);
            }

            PlayerNotes notes = playerNotesProvider.GetNotes(player);

            // Without a game type, falls back to the statistics' major game type, then to the
            // first configured one, and finally to a new default GameTypeOption, so gameType is
            // never null after this block.
            if (gameType == null)
            {
                gameType = ConfigGameTypes.I.GetGameType(psd.GetMajorGameTypeId());
                if (gameType == null)
                {
                    gameType = ConfigGameTypes.I.FirstGameType;
                    if (gameType == null) gameType = new GameTypeOption();
                }
            }

            context.IsMainPopup = true;
            context.IsStatsPopup = true;

            // A profile already on the context, such as the one set by ReopenMainPopup, takes
            // priority over the game type's profile.
            if (context.PopupProfile == null)
            {
                context.PopupProfile = gameType.PopupProfile;
            }
            
            if (context.IsHerosStatisticsMode)
            {
                // The room config's hero name is used first, and the hero names config only when
                // that is null.
                context.HeroName = ConfigRooms.I.GetHeroname(room) ?? ConfigHeronames.I.GetHeroname(room);
            }

            if (context.PopupProfile == null)
            {
                LogSessions.Main.LogWarning(
                    "StatosticsPopupService.ShowMainPopup: No PopupProfile for gametype = " + gameType);

                // Falls back to the first stored profile; when there is none, the method returns
                // null and no popup opens.
                context.PopupProfile = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();

                if (context.PopupProfile == null) return null;
            }

            // Aggregators already on the context are kept; only null ones get new instances.
            context.FilterStatDataEventAggregator = context.FilterStatDataEventAggregator ?? new FiltersDataChangedEventAggregator();
            context.DisplayDataEventAggregator = context.DisplayDataEventAggregator ?? new DisplayDataChangedEventAggregator();
            context.BadgeActivatedEventAggregator = context.BadgeActivatedEventAggregator ?? new PlayerBadgeActivatedEventAggregator();
            context.BadgeDeactivatedEventAggregator = context.BadgeDeactivatedEventAggregator ?? new PlayerBadgeDeactivatedEventAggregator();
            context.ExpressionEventAggregator = context.ExpressionEventAggregator ?? new ExpressionStatChangedEventAggregator();

            // Stops at the first main popup belonging to this player, activates it and returns it.
            // Main popups of other players met before that one are closed unless pinned, and
            // windows after it are left alone.
            foreach (Window w in Application.Current.Windows)
            {
                if (PopupHelper.GetIsMainPopup(w) == false) continue;

                if (PopupHelper.GetPlayer(w).Equals(player))
                {
                    w.Activate();
                    return w;
                }

                PinableWindowHelper.CloseIfNotPinned(w);
            }
            // Hands count and game type data come from the hero or player accessors depending on
            // the mode, both keyed by gameType.Id.
            return ManualPopupHelper.OpenMainPopup(new StatisticsViewData
            {
                CurrentHand = currentHand,
                GameTypeOption = gameType,
                Psd = psd,
                HandsCount = context.IsHerosStatisticsMode ? psd.GetHerosHandsCount(gameType.Id) : psd.GetHandsCount(gameType.Id),
                GameTypeStatData = context.IsHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(gameType.Id) : psd.GetGameTypeDataFull(gameType.Id),
                PlayerNotes = notes,
                FilterIdsWithNotes = notes.GetFilterIdsWithNotes()
            }, context, context.PopupProfile);
        }

        #endregion
    }
}
