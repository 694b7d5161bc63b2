using System;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// How a hand is drawn in the hand lists: colours (names or #ARGB strings), font sizes, card
    /// size, how amounts show, how actions are laid out in rows, where the pot and the board group
    /// sit, and whether a hand opens in the replayer at once.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHandViewViewModel))]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        private static ConfigHandView _i;

        public static ConfigHandView I => _i ?? (_i = new ConfigHandView().Load());

        [ProtoMember(1)] public string BackgroundColor = "#FF2D2D30";
        [ProtoMember(2)] public string PotColor = "White";
        [ProtoMember(3)] public string InfoColor = "Gray";
        [ProtoMember(4)] public string GroupColor = "Gold";
        [ProtoMember(5)] public string HeartsColor = "Red";
        [ProtoMember(6)] public string SpadesColor = "Black";
        [ProtoMember(7)] public string DiamondsColor = "Blue";
        [ProtoMember(8)] public string ClubsColor = "Green";

        [ProtoMember(9)] public string UtgColor = "#FFE57373";
        [ProtoMember(10)] public string Utg1Color = "#FFE57373";
        [ProtoMember(11)] public string Utg2Color = "#FFE57373";
        [ProtoMember(12)] public string MpColor = "#FFFFB74D";
        [ProtoMember(13)] public string Mp1Color = "#FFFFB74D";
        [ProtoMember(14)] public string Mp2Color = "#FFFFB74D";
        [ProtoMember(15)] public string COColor = "#FFFFF176";
        [ProtoMember(16)] public string BtnColor = "#FF81C784";
        [ProtoMember(17)] public string SBColor = "#FF64B5F6";
        [ProtoMember(18)] public string BBColor = "#FFBA68C8";

        [ProtoMember(19)] public double ActionFontSize = 12;
        [ProtoMember(20)] public double HerosActionFontSize = 12;
        [ProtoMember(21)] public double PotFontSize = 12;
        [ProtoMember(22)] public double GroupFontSize = 12;
        [ProtoMember(23)] public double InfoFontSize = 11;
        [ProtoMember(24)] public double CardsWidth = 20;
        [ProtoMember(25)] public double CardLeftMargin = 2;

        /// <summary>
        /// Amounts in big blinds; AmountInDollars is the page's "in chips" choice. IsRequired makes
        /// protobuf-net write false values too, so a turned-off switch is stored explicitly.
        /// </summary>
        [ProtoMember(26, IsRequired = true)] public bool AmountInBB = true;
        [ProtoMember(27, IsRequired = true)] public bool AmountInDollars;
        [ProtoMember(28, IsRequired = true)] public bool ToNotShowAmount;

        /// <summary>
        /// With neither of the first two set, a new row starts each time a player acts again.
        /// </summary>
        [ProtoMember(29, IsRequired = true)] public bool IsAllActionInOneRow;
        [ProtoMember(30, IsRequired = true)] public bool IsEveryActionInOneRow;
        [ProtoMember(31, IsRequired = true)] public bool IsOneActionRoundInOneRow = true;

        [ProtoMember(32, IsRequired = true)] public bool IsHerosActionBold = true;

        /// <summary>
        /// With neither above nor under set, the pot stands to the right of the board cards.
        /// </summary>
        [ProtoMember(33, IsRequired = true)] public bool IsPotAboveBoardCards;
        [ProtoMember(34, IsRequired = true)] public bool IsPotUnderBoardCards;
        [ProtoMember(35, IsRequired = true)] public bool IsPotInScopes = true;

        [ProtoMember(36, IsRequired = true)] public bool IsGroupAboveBoardCards;
        [ProtoMember(37, IsRequired = true)] public bool IsGroupUnderBoardCards;

        [ProtoMember(38, IsRequired = true)] public bool ShowBlindsLevelBeforeCards;
        [ProtoMember(39, IsRequired = true)] public bool ShowAnte = true;
        [ProtoMember(40)] public string CardsAbbreviationForeground = "White";

        /// <summary>
        /// Opens a hand in the replayer as soon as it is shown.
        /// </summary>
        [ProtoMember(41, IsRequired = true)] public bool AutoReplay;

        /// <summary>
        /// The group stands left of the hero's cards when it is placed neither above nor under them.
        /// </summary>
        public bool IsGroupToTheLeftOfCards => !IsGroupAboveBoardCards && !IsGroupUnderBoardCards;

        /// <summary>
        /// The colour of an action by a player in the given position.
        /// </summary>
        public string GetActionForeground(Positions position)
        {
            switch (position)
            {
                case Positions.UTG: return UtgColor;
                case Positions.UTG1: return Utg1Color;
                case Positions.UTG2: return Utg2Color;
                case Positions.MP: return MpColor;
                case Positions.MP1: return Mp1Color;
                case Positions.MP2: return Mp2Color;
                case Positions.CO: return COColor;
                case Positions.BTN: return BtnColor;
                case Positions.SB: return SBColor;
                case Positions.BB: return BBColor;
                default: return InfoColor;
            }
        }
    }
}
