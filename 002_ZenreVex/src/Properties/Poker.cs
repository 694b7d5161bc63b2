/*
 * Makes the embedded Poker strings available as static properties whose names match their keys.
 * Reads go through a ResourceManager built on first access and through Culture, which falls back
 * to the current UI culture when null. Nothing is cached here, so each read is a fresh lookup that
 * follows the culture in force at that moment.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of Poker.resx (embedded as ZenreVex.Properties.Poker.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class Poker
    {
        /// <summary>
        /// Holds the manager once built; it is null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The ?? keeps the first manager created. Its base name and this type's assembly locate
        /// the compiled Poker resources, and a mismatch makes the first lookup throw
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.Poker", typeof(Poker).Assembly));

        /// <summary>
        /// Independent of the Culture of the other resource classes, so switching the language of
        /// the whole program means setting each one.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null when neither Culture, its parents nor the neutral resources hold the key.
        /// </summary>
        public static string AllFoldedToBB => ResourceManager.GetString("AllFoldedToBB", Culture);

        public static string AllInStreet => ResourceManager.GetString("AllInStreet", Culture);

        /// <summary>
        /// Every getter shares the same manager and Culture, so setting Culture between two reads
        /// can give the two strings in different languages.
        /// </summary>
        public static string BigBlindSize => ResourceManager.GetString("BigBlindSize", Culture);

        public static string BlindPostersOutOfQueue => ResourceManager.GetString("BlindPostersOutOfQueue", Culture);

        public static string BuyIn => ResourceManager.GetString("BuyIn", Culture);

        public static string BuyIns => ResourceManager.GetString("BuyIns", Culture);

        public static string CurrentSessionLengthMinutes => ResourceManager.GetString("CurrentSessionLengthMinutes", Culture);

        public static string DistanceToFish => ResourceManager.GetString("DistanceToFish", Culture);

        public static string FirstRaiserPositionLower => ResourceManager.GetString("FirstRaiserPositionLower", Culture);

        public static string FishCount => ResourceManager.GetString("FishCount", Culture);

        public static string FishVpip => ResourceManager.GetString("FishVpip", Culture);

        public static string Flop => ResourceManager.GetString("Flop", Culture);

        public static string GameType => ResourceManager.GetString("GameType", Culture);

        public static string Graphs => ResourceManager.GetString("Graphs", Culture);

        public static string HasBounty => ResourceManager.GetString("HasBounty", Culture);

        /// <summary>
        /// The key literal and the property name are kept identical, but the literal alone decides
        /// which entry is read.
        /// </summary>
        public static string InitialTrnyStacksizeInBb => ResourceManager.GetString("InitialTrnyStacksizeInBb", Culture);

        public static string IsCap => ResourceManager.GetString("IsCap", Culture);

        public static string IsHoldem => ResourceManager.GetString("IsHoldem", Culture);

        public static string IsInPositionFlop => ResourceManager.GetString("IsInPositionFlop", Culture);

        public static string IsLimit => ResourceManager.GetString("IsLimit", Culture);

        public static string IsNoLimit => ResourceManager.GetString("IsNoLimit", Culture);

        public static string IsOmaha => ResourceManager.GetString("IsOmaha", Culture);

        public static string IsOutOfPositionOnFlop => ResourceManager.GetString("IsOutOfPositionOnFlop", Culture);

        public static string IsPotLimit => ResourceManager.GetString("IsPotLimit", Culture);

        /// <summary>
        /// Distinct from DisplayOptions.IsZoom: it uses the same key in a different resource file,
        /// so the two texts can differ.
        /// </summary>
        public static string IsZoom => ResourceManager.GetString("IsZoom", Culture);

        public static string LastStreet => ResourceManager.GetString("LastStreet", Culture);

        public static string LastTournaments => ResourceManager.GetString("LastTournaments", Culture);

        public static string NumberOfFishes => ResourceManager.GetString("NumberOfFishes", Culture);

        public static string NumberOfTables => ResourceManager.GetString("NumberOfTables", Culture);

        public static string OneLimper => ResourceManager.GetString("OneLimper", Culture);

        public static string OneRaise => ResourceManager.GetString("OneRaise", Culture);

        public static string Opportunities => ResourceManager.GetString("Opportunities", Culture);

        public static string Other => ResourceManager.GetString("Other", Culture);

        public static string PlayersCountOnFlop => ResourceManager.GetString("PlayersCountOnFlop", Culture);

        public static string PlayersInHand => ResourceManager.GetString("PlayersInHand", Culture);

        public static string Position => ResourceManager.GetString("Position", Culture);

        /// <summary>
        /// Positions and PositionsFullRing are separate keys; choosing between them is left to
        /// callers.
        /// </summary>
        public static string Positions => ResourceManager.GetString("Positions", Culture);

        public static string PositionsFullRing => ResourceManager.GetString("PositionsFullRing", Culture);

        public static string Preflop => ResourceManager.GetString("Preflop", Culture);

        public static string PreflopActionFacing => ResourceManager.GetString("PreflopActionFacing", Culture);

        public static string RaiseAndOneCall => ResourceManager.GetString("RaiseAndOneCall", Culture);

        public static string RaiseAndTwoOrMoreCalls => ResourceManager.GetString("RaiseAndTwoOrMoreCalls", Culture);

        public static string Rebuys => ResourceManager.GetString("Rebuys", Culture);

        public static string Results => ResourceManager.GetString("Results", Culture);

        public static string River => ResourceManager.GetString("River", Culture);

        public static string Room => ResourceManager.GetString("Room", Culture);

        public static string Rooms => ResourceManager.GetString("Rooms", Culture);

        /// <summary>
        /// Stacksize and Stacksizes are separate entries; nothing here derives the plural from the
        /// singular.
        /// </summary>
        public static string Stacksize => ResourceManager.GetString("Stacksize", Culture);

        public static string Stacksizes => ResourceManager.GetString("Stacksizes", Culture);

        public static string TableSize => ResourceManager.GetString("TableSize", Culture);

        public static string TotalPlayerInTrny => ResourceManager.GetString("TotalPlayerInTrny", Culture);

        public static string Tournament => ResourceManager.GetString("Tournament", Culture);

        public static string TournamentType => ResourceManager.GetString("TournamentType", Culture);

        public static string Tournaments => ResourceManager.GetString("Tournaments", Culture);

        public static string Turn => ResourceManager.GetString("Turn", Culture);

        public static string TwoOrMoreLimpers => ResourceManager.GetString("TwoOrMoreLimpers", Culture);

        public static string TwoRaises => ResourceManager.GetString("TwoRaises", Culture);

        public static string UnknownBuyin => ResourceManager.GetString("UnknownBuyin", Culture);

        public static string Unopened => ResourceManager.GetString("Unopened", Culture);

        public static string WentToShowdown => ResourceManager.GetString("WentToShowdown", Culture);

        /// <summary>
        /// A new string needs both an entry in the Poker resx and a property here; the resx entry
        /// alone is not reachable through this class.
        /// </summary>
        public static string WonHand => ResourceManager.GetString("WonHand", Culture);
    }
}
