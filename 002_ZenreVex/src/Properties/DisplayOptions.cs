/*
 * Serves the strings of the embedded DisplayOptions resources through static properties named
 * after their keys. Every read goes to the shared ResourceManager with the class's Culture.
 * Nothing is cached between reads, so the result follows the current Culture or UI culture.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of DisplayOptions.resx (embedded as ZenreVex.Properties.DisplayOptions.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class DisplayOptions
    {
        /// <summary>
        /// Created on the first ResourceManager read and then kept; it is separate from the
        /// managers of the sibling resource classes.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The string names the embedded resource as namespace plus file name. Lookups through it
        /// depend on that resource being built into the same assembly as this type.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.DisplayOptions", typeof(DisplayOptions).Assembly));

        /// <summary>
        /// Shared by every property here. Assigning it changes the language of all later reads from
        /// this class, but not from Poker, Common or the others.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null if no culture in the fallback chain has this key.
        /// </summary>
        public static string Ante => ResourceManager.GetString("Ante", Culture);

        public static string BBRange => ResourceManager.GetString("BBRange", Culture);

        public static string Chipsum => ResourceManager.GetString("Chipsum", Culture);

        /// <summary>
        /// Each property passes its own key literal. The key and property name agree here, but only
        /// the literal decides which entry is read.
        /// </summary>
        public static string EffInitialStackAmongNextPlayersInBB => ResourceManager.GetString("EffInitialStackAmongNextPlayersInBB", Culture);

        public static string EffInitialStackAmongNextPlayersInM => ResourceManager.GetString("EffInitialStackAmongNextPlayersInM", Culture);

        public static string EffInitialStackVsHeroInBB => ResourceManager.GetString("EffInitialStackVsHeroInBB", Culture);

        public static string EffInitialStackVsHeroInM => ResourceManager.GetString("EffInitialStackVsHeroInM", Culture);

        public static string EffInitialStacksizeInBBRange => ResourceManager.GetString("EffInitialStacksizeInBBRange", Culture);

        public static string EffInitialStacksizeInMRange => ResourceManager.GetString("EffInitialStacksizeInMRange", Culture);

        public static string EffStackOnFirstActionAmongVpipedRange => ResourceManager.GetString("EffStackOnFirstActionAmongVpipedRange", Culture);

        public static string EffStackOnFirstActionRange => ResourceManager.GetString("EffStackOnFirstActionRange", Culture);

        public static string HandsRange => ResourceManager.GetString("HandsRange", Culture);

        public static string HerosInitialStacksizeInBBRange => ResourceManager.GetString("HerosInitialStacksizeInBBRange", Culture);

        public static string HerosInitialStacksizeInMRange => ResourceManager.GetString("HerosInitialStacksizeInMRange", Culture);

        public static string HideWhenPlayerFolded => ResourceManager.GetString("HideWhenPlayerFolded", Culture);

        public static string InitialPlayersRange => ResourceManager.GetString("InitialPlayersRange", Culture);

        public static string InitialStacksizeInBBRange => ResourceManager.GetString("InitialStacksizeInBBRange", Culture);

        public static string InitialStacksizeInMRange => ResourceManager.GetString("InitialStacksizeInMRange", Culture);

        /// <summary>
        /// Like the rest, it is read fresh from the resources on each access, so each read costs
        /// one lookup.
        /// </summary>
        public static string IsFish => ResourceManager.GetString("IsFish", Culture);

        public static string IsHuOnFlop => ResourceManager.GetString("IsHuOnFlop", Culture);

        public static string IsInPositionToHero => ResourceManager.GetString("IsInPositionToHero", Culture);

        public static string IsInPositionToHeroPreflop => ResourceManager.GetString("IsInPositionToHeroPreflop", Culture);

        public static string IsNotPacific => ResourceManager.GetString("IsNotPacific", Culture);

        public static string IsOutOfPositionToHero => ResourceManager.GetString("IsOutOfPositionToHero", Culture);

        public static string IsOutOfPositionToHeroPreflop => ResourceManager.GetString("IsOutOfPositionToHeroPreflop", Culture);

        public static string IsPacific => ResourceManager.GetString("IsPacific", Culture);

        public static string IsPlayerDid3bet => ResourceManager.GetString("IsPlayerDid3bet", Culture);

        public static string IsPlayerDidCall3bet => ResourceManager.GetString("IsPlayerDidCall3bet", Culture);

        public static string IsPlayerDidCallOpenRaise => ResourceManager.GetString("IsPlayerDidCallOpenRaise", Culture);

        public static string IsPlayerDidOpenRaise => ResourceManager.GetString("IsPlayerDidOpenRaise", Culture);

        public static string IsReg => ResourceManager.GetString("IsReg", Culture);

        /// <summary>
        /// Separate from Poker.IsZoom, which reads the same key from another resource file, so the
        /// two texts can differ.
        /// </summary>
        public static string IsZoom => ResourceManager.GetString("IsZoom", Culture);

        /// <summary>
        /// Adding a string needs both an entry in the resx and a property here with the same key
        /// literal.
        /// </summary>
        public static string PlayersLeftRange => ResourceManager.GetString("PlayersLeftRange", Culture);
    }
}
