using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The game types statistics are kept for. Without a settings file there are two: cash
    /// (id 1) and tournaments (id 2).
    /// </summary>
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigGameTypesViewModel))]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
    {
        private static ConfigGameTypes _i;

        [ProtoMember(1, OverwriteList = true)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>
        {
            new GameTypeOption { Id = 1, GameType = new GameType { IsCash = true } },
            new GameTypeOption { Id = 2, GameType = new GameType { IsTourney = true } }
        };

        /// <summary>
        /// Game types the user switched a HUD to, the last one first.
        /// </summary>
        [ProtoMember(2, OverwriteList = true)]
        public ObservableCollection<GameTypeOption> PreviousGameTypesInHud = new ObservableCollection<GameTypeOption>();

        /// <summary>
        /// Set when the user picked a profile for a game type on a table, so the profiles of the
        /// game types are to be reviewed.
        /// </summary>
        [ProtoMember(3)]
        public bool RequiresProfilesDialog;

        public static ConfigGameTypes I => _i ?? (_i = new ConfigGameTypes().Load());

        public GameTypeOption FirstGameType => GameTypes.FirstOrDefault();

        public GameTypeOption GetGameType(int id) => GameTypes.FirstOrDefault(x => x.Id == id);

        /// <summary>
        /// The popup profile set for the game type; 0 when no game type option is that game type.
        /// </summary>
        public int GetPopupProfileId(GameType gameType)
        {
            return GameTypes.FirstOrDefault(x => Equals(x.GameType, gameType))?.PopupProfileId ?? 0;
        }

        /// <summary>
        /// The first game type the hand belongs to; FirstGameType when it belongs to none, so
        /// every hand has one.
        /// </summary>
        public GameTypeOption GetGameTypeOption(Hand hand)
        {
            return GameTypes.FirstOrDefault(x => x.GameType != null && x.GameType.Hits(hand)) ?? FirstGameType;
        }
    }
}
