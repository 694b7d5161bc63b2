using System;
using System.Collections.Generic;
using System.Text;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a room's reader took from one hand history. Null means the text did not say; Hand
    /// then falls back to defaults.
    /// </summary>
    public class HandParseResult
    {
        /// <summary>
        /// The room the hand was played in; for converted histories the room the table name names.
        /// </summary>
        public Rooms Room { get; set; }

        /// <summary>
        /// The room whose text format the history is in (PokerStars for converted histories).
        /// </summary>
        public Rooms HhFormatRoom { get; set; }

        public HhConverters? Converter { get; set; }

        public StringBuilder Hh { get; set; }

        public DateTime? DatePlayed { get; set; }

        public long GameNumber { get; set; }

        public double? SBAmount { get; set; }

        public double? BBAmount { get; set; }

        public double? Ante { get; set; }

        public Currencies? Currency { get; set; }

        /// <summary>
        /// Rake the room reports for the hand; null when the text gives none.
        /// </summary>
        public double? Rake { get; set; }

        public int? TableSize { get; set; }

        public string TableName { get; set; }

        public int? TableNumber { get; set; }

        public int? ButtonSeatNmb { get; set; }

        public string HeroName { get; set; }

        public bool? IsTourney { get; set; }

        public bool? IsOmaha { get; set; }

        public bool? IsLimit { get; set; }

        public bool? IsPotLimit { get; set; }

        public bool? IsZoom { get; set; }

        public bool? IsCap { get; set; }

        public bool? IsAnonimousTable { get; set; }

        public bool? ContainsRunItTwice { get; set; }

        public TournamentInfoParsed TournamentInfo { get; set; } = new TournamentInfoParsed();

        /// <summary>
        /// Players in seat order.
        /// </summary>
        public List<PlayerParsedData> PlayersParseData { get; set; } = new List<PlayerParsedData>();

        /// <summary>
        /// Streets in order, preflop first; blinds and antes are not among the actions.
        /// </summary>
        public List<StreetParsedData> StreetsParseData { get; set; } = new List<StreetParsedData>();

        public PlayerParsedData GetPlayer(string nickname)
        {
            return PlayersParseData.Find(x => x.Nickname == nickname);
        }

        /// <summary>
        /// The street's data, added after the last street when it is not there yet.
        /// </summary>
        public StreetParsedData GetOrAddStreet(Streets street)
        {
            var streetData = StreetsParseData.Find(x => x.Street == street);
            if (streetData == null)
            {
                streetData = new StreetParsedData { Street = street };
                StreetsParseData.Add(streetData);
            }

            return streetData;
        }
    }
}
