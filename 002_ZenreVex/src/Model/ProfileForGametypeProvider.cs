using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The HUD and popup profiles chosen for a game type in ConfigGameTypes (null for a game type
    /// not there or without a profile).
    /// </summary>
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameType gameType)
        {
            return GetGameTypeOption(gameType)?.HudProfile;
        }

        public PopupProfile GetPopupProfile(GameType gameType)
        {
            return GetGameTypeOption(gameType)?.PopupProfile;
        }

        private static GameTypeOption GetGameTypeOption(GameType gameType)
        {
            return ConfigGameTypes.I.GameTypes.FirstOrDefault(x => Equals(x.GameType, gameType));
        }
    }
}
