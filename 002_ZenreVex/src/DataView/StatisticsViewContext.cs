using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where and how statistics are shown: in the HUD, a main or stats popup, the editor's preview,
    /// the replayer or a range research report; which profiles apply; whether the hero's own
    /// statistics are shown; and the aggregators through which the views learn of data changes.
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud;
        public bool IsMainPopup;
        public bool IsStatsPopup;
        public bool IsInnerPopup;
        public bool IsEditorsPreview;
        public bool IsReplayer;
        public bool IsRangeResearchReport;
        public bool IsHerosStatisticsMode;

        /// <summary>
        /// Hides the statistics that depend on the board or on hole cards and cuts colour ranges
        /// to their first two entries.
        /// </summary>
        public bool IsRestrictionsApllied;

        public string HeroName;
        public HudProfile HudProfile;
        public PopupProfile PopupProfile;
        public List<NoteGroup> NoteGroups;

        /// <summary>
        /// The table of a HUD (null outside the HUD).
        /// </summary>
        public Hud.TableHudManager TableHudManager;

        public PlayerDataEventAggregator FilterStatDataEventAggregator;
        public DisplayDataChangedEventAggregator DisplayDataEventAggregator;
        public PlayerDataEventAggregator BadgeActivatedEventAggregator;
        public PlayerDataEventAggregator BadgeDeactivatedEventAggregator;
        public PlayerDataEventAggregator ExpressionEventAggregator;

        /// <summary>
        /// A locked entity of a pack is shown only when the licence says the pack is purchased.
        /// </summary>
        public bool IsPackPurchased(string packId)
        {
            return LicenseProvider.IsPackPurchased(packId);
        }

        /// <summary>
        /// Shallow copy: the profiles, note groups and aggregators are shared with the source.
        /// </summary>
        public StatisticsViewContext Clone()
        {
            return (StatisticsViewContext)MemberwiseClone();
        }
    }
}
