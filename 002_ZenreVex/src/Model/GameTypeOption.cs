using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A configured game type (ConfigGameTypes): its id, under which statistics are kept, the
    /// condition a hand must meet to belong to it, the HUD and popup profiles used for it and the
    /// rule that tells regulars from fish.
    /// </summary>
    [ProtoContract]
    public class GameTypeOption
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public GameType GameType;

        [ProtoMember(3)]
        public int HudProfileId;

        [ProtoMember(4)]
        public int PopupProfileId;

        [ProtoMember(5)]
        public FishRegOption FishRegOption = new FishRegOption();

        /// <summary>
        /// The popup profile of PopupProfileId; null when there is none.
        /// </summary>
        public PopupProfile PopupProfile => PopupProfileId.GetEntity<PopupProfile>();

        public HudProfile HudProfile => HudProfileId.GetEntity<HudProfile>();

        /// <summary>
        /// How the settings page and a HUD's switch name the game type.
        /// </summary>
        public override string ToString() => "Game type " + Id;
    }
}
