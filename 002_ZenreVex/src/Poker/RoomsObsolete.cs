/*
 * Lists poker rooms with explicit integer values that do not follow declaration order. Attributes
 * give each room a display name, a window class name and an abbreviation.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker {
    public enum RoomsObsolete {
        [Name("PokerStars")]
        [ClassName("PokerStarsTableFrameClass")]
        [Abbreviation("PS")]
        PokerStars = 10,

        [Name("PartyPoker")]
        [ClassName("#32770")]
        [Abbreviation("PP")]
        PartyPoker = 11,

        [Name("Winamax")]
        [ClassName("ApolloRuntimeContentWindow")]
        [Abbreviation("WNX")]
        Winamax = 9,

        [Name("IPoker")]
        [ClassName("PTIODEVICE")]
        [Abbreviation("IP")]
        IPoker = 13,

        /// <summary>
        /// PartyPoker also uses the window class #32770, so that class alone cannot tell these two
        /// rooms apart.
        /// </summary>
        [Name("Pacific")]
        [ClassName("#32770")]
        [Abbreviation("888")]
        Pacific = 14,

        [Name("WPN")]
        [ClassName("ATL:099AACD8")]
        [Abbreviation("WPN")]
        WPN = 15,

        [Name("Unrecognized  ")]
        [ClassName("Unrecongnized")]
        [Abbreviation("UNREC")]
        Unrecognized = 10,
    }
}
