/*
 * Declares the poker vocabulary shared across the program: action types, currencies, games, hand
 * stages, seats as flag bits, pair and hand categories, preflop and postflop action sequences, and
 * rooms with their descriptive attributes. Eight enums take implicit numbers from their
 * declaration order, so inserting a member shifts the ones after it. Currencies, GameNames,
 * HhConverters, Positions and Rooms set numbers explicitly, and Currencies and Positions add alias
 * names that share a value. Per-room data lives in attributes on enum fields, which can only be
 * read through reflection.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Hud;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Implicitly numbered from Fold = 0, so default(ActionTypes) is Fold and Post, declared last,
    /// is 5; a member inserted before Post would renumber it.
    /// </summary>
    public enum ActionTypes
    {
        Fold,
        Call,
        Raise,
        Check,
        Bet,

        /// <summary>
        /// A blind or ante post. The parsers keep posts out of the actions (PostBlind, ReadAnte), so
        /// hand views that leave posts out find none.
        /// </summary>
        Post
    }

    /// <summary>
    /// Undefined is 0 though declared last, so a zero-initialised value reads as Undefined, never
    /// as Dollar (1); each alias compares equal to its target, e.g. USD == Dollar.
    /// </summary>
    public enum Currencies
    {
        Dollar = 1,
        Euro = 2,
        Pound = 3,
        PlayMoney = 4,
        Points = 5,
        Chips = 6,
        Undefined = 0,

        /// <summary>
        /// Other names the code uses: USD for Dollar, Unset and None for Undefined (0).
        /// </summary>
        USD = Dollar,
        Unset = Undefined,
        None = Undefined
    }

    /// <summary>
    /// Numbered from 1 with no zero member, so default(GameNames) is 0, matches neither name, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum GameNames
    {
        Holdem = 1,
        Omaha = 2
    }

    /// <summary>
    /// protobuf-net writes Preflop as 0 and Postflop as 1, so swapping the two members would flip
    /// the meaning of serialized values.
    /// </summary>
    [ProtoContract]
    public enum HandStage
    {
        Preflop,
        Postflop
    }

    /// <summary>
    /// Its single member is the entry that every Rooms member not marked Supported, other than All,
    /// lists in its HhConverters attribute.
    /// </summary>
    public enum HhConverters
    {
        [Name("PlanetConverter")]
        PlanetConverter = 1
    }

    /// <summary>
    /// Consecutive numbers 0 to 5 rather than bits, so one value holds exactly one pair type,
    /// unlike the HandValues mask.
    /// </summary>
    public enum PairTypes
    {
        OverPair,
        PocketMiddlePair,
        PocketLowPair,
        TopPair,
        MiddlePair,
        LowPair
    }

    /// <summary>
    /// None is 0, Two is 1 and FourOrMore is 3, so casting a member to int does not give a player
    /// count.
    /// </summary>
    public enum PlayersCountOnFlop
    {
        None,
        Two,
        Three,
        FourOrMore
    }

    /// <summary>
    /// Declared in ascending poker rank, so numeric comparison follows hand strength: Flush (5)
    /// &gt; Straight (4), and StraightFlush is 8.
    /// </summary>
    public enum PokerHands
    {
        HighCard,
        Pair,
        TwoPairs,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        Quads,
        StraightFlush
    }

    /// <summary>
    /// One bit per seat, UTG highest and BB lowest, so position sets combine with OR, e.g. CO | BTN
    /// = 0xC. The empty set is None.
    /// </summary>
    [Flags]
    public enum Positions
    {
        /// <summary>
        /// Full-ring names of the same seats: the three early positions are UTG, UTG1 and UTG2,
        /// and MP3 is MP, the middle seat counted together with MP1 and MP2. They are declared
        /// before the seat names on purpose: ToString of a value with two names returns the one
        /// declared later, so UTG stays "UTG".
        /// </summary>
        EP1 = UTG,
        EP2 = UTG1,
        EP3 = UTG2,
        MP3 = MP,

        /// <summary>
        /// UTG to BB take bits 9 down to 0, so among single seats a larger value comes earlier in
        /// this list, e.g. UTG (0x200) &gt; CO (0x8), and UTG | UTG1 | UTG2 = 0x380;
        /// x.HasFlag(None) is true for every x, so the empty set is tested with == None.
        /// </summary>
        UTG = 0x200,
        UTG1 = 0x100,
        UTG2 = 0x80,
        MP = 0x40,
        MP1 = 0x20,
        MP2 = 0x10,
        CO = 0x8,
        BTN = 0x4,
        SB = 0x2,
        BB = 0x1,

        /// <summary>
        /// The empty set; NotSet is the same value under the name the replayer uses.
        /// </summary>
        None = 0,
        NotSet = None
    }

    /// <summary>
    /// Names are grouped by first letter B, X, C, R, with a lone F between the B and X groups; a
    /// letter follows F in no name. Numbering is implicit: None 0, B 1, F 11, X 12, XR 15, C 22, R
    /// 32, RRR 41.
    /// </summary>
    public enum PostflopActionRows
    {
        None,
        B,
        BF,
        BC,
        BR,
        BCF,
        BCC,
        BCR,
        BRF,
        BRC,
        BRR,
        F,
        X,
        XF,
        XC,
        XR,
        XCF,
        XCC,
        XCR,
        XRF,
        XRC,
        XRR,
        C,
        CF,
        CC,
        CR,
        CCF,
        CCC,
        CCR,
        CRF,
        CRC,
        CRR,
        R,
        RF,
        RC,
        RR,
        RCF,
        RCC,
        RCR,
        RRF,
        RRC,
        RRR
    }

    public enum PreflopActionFacing
    {
        Unopened,
        OneLimper,
        TwoOrMoreLimpers,
        AllFoldedToBB,
        BlindPostersOutOfQueue,
        OneRaise,
        RaiseAndOneCall,
        RaiseAndTwoOrMoreCalls,
        TwoRaises,
        Other
    }

    /// <summary>
    /// The same names carry other numbers than in PostflopActionRows: R is 1 here and 32 there, F
    /// 11 in both, and X comes last at 22, so casting a number across gives a different name, e.g.
    /// R cast becomes B.
    /// </summary>
    public enum PreflopActionRows
    {
        None,
        R,
        RF,
        RC,
        RR,
        RCF,
        RCC,
        RCR,
        RRF,
        RRC,
        RRR,
        F,
        C,
        CF,
        CC,
        CR,
        CCF,
        CCC,
        CCR,
        CRF,
        CRC,
        CRR,
        X
    }

    /// <summary>
    /// Numbers are explicit and do not follow declaration order (the second member is 10, a later
    /// one 1), so members can be reordered without renumbering; the highest number used is 48.
    /// </summary>
    public enum Rooms
    {
        /// <summary>
        /// Zero, so a default-initialised Rooms reads as Unrecognized.
        /// </summary>
        [Supported]
        [Name("Unrecognized")]
        [Abbreviation("Unrecognized")]
        [ClassName("Unrecognized")]
        Unrecognized = 0,

        /// <summary>
        /// The Supported rooms are the first seven members and the only ones with ClassName; among
        /// them all but Unrecognized and the room numbered 9 list SideSoftware entries.
        /// </summary>
        [Supported]
        [Name("PokerStars")]
        [Abbreviation("PS")]
        [ClassName("PokerStarsTableFrameClass")]
        [SideSoftware(new SideSoftware[] { SideSoftware.StarsHelper, SideSoftware.SessionLord, SideSoftware.StarsCaption })]
        PokerStars = 10,

        [Supported]
        [Name("Pacific")]
        [Abbreviation("PAC")]
        [ClassName("#32770")]
        [SideSoftware(new SideSoftware[] { SideSoftware.PacificCaption, SideSoftware.PacificCaption2 })]
        Pacific = 14,

        [Supported]
        [Name("IPoker")]
        [Abbreviation("IP")]
        [ClassName("PTIODEVICE")]
        [SideSoftware(new SideSoftware[] { SideSoftware.IPokerTools })]
        IPoker = 13,

        /// <summary>
        /// Carries the same ClassName value as the room numbered 14, so that value alone cannot
        /// tell the two apart.
        /// </summary>
        [Supported]
        [Name("PartyPoker")]
        [Abbreviation("PP")]
        [ClassName("#32770")]
        [SideSoftware(new SideSoftware[] { SideSoftware.PartyCaption })]
        PartyPoker = 11,

        [Supported]
        [Name("Winning")]
        [Abbreviation("WPN")]
        [ClassName("ATL:099AACD8")]
        [SideSoftware(new SideSoftware[] { SideSoftware.WPNTools })]
        WinningPokerNetwork = 15,

        [Supported]
        [Name("Winamax")]
        [Abbreviation("WNX")]
        [ClassName("ApolloRuntimeContentWindow")]
        Winamax = 9,

        /// <summary>
        /// The only room outside the Supported set that lists SideSoftware; like each later room
        /// except All, it names PlanetConverter and has no ClassName.
        /// </summary>
        [Name("Microgaming")]
        [Abbreviation("MGN")]
        [SideSoftware(new SideSoftware[] { SideSoftware.MPNTools })]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Microgaming = 7,

        /// <summary>
        /// From here down to All, covering numbers 1 to 5, 12 and 16 to 48, each room carries only
        /// Name, Abbreviation and a PlanetConverter entry.
        /// </summary>
        [Name("Baazi")]
        [Abbreviation("BAAZI")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Baazi = 1,

        [Name("CheckRaise")]
        [Abbreviation("CR")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        CheckRaise = 2,

        [Name("Dollaro")]
        [Abbreviation("DBG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Dollaro = 12,

        [Name("BetSense")]
        [Abbreviation("BETS")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        BetSense = 3,

        [Name("MonkeyBet")]
        [Abbreviation("MONB")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        MonkeyBet = 4,

        [Name("Fulpot")]
        [Abbreviation("FP")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Fulpot = 5,

        [Name("GG Network")]
        [Abbreviation("GG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        GGNet = 16,

        [Name("Enet Poker")]
        [Abbreviation("ENET")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        EnetPoker = 17,

        [Name("Klas Poker")]
        [Abbreviation("KLAS")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        KlasPoker = 18,

        [Name("Poker World")]
        [Abbreviation("PW")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerWorld = 19,

        [Name("Ourgame")]
        [Abbreviation("OG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Ourgame = 20,

        [Name("BetOnline")]
        [Abbreviation("BON")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        BetOnline = 21,

        [Name("BIGBET.GE")]
        [Abbreviation("BBET")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        BIGBETGE = 22,

        [Name("BluffOnline")]
        [Abbreviation("BLFON")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        BluffOnline = 23,

        [Name("BluffDaddy")]
        [Abbreviation("BDAD")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        BluffDaddy = 24,

        [Name("Colombia Poker Live")]
        [Abbreviation("CLMB")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        ColombiaPokerLive = 25,

        [Name("Europe-bet.com")]
        [Abbreviation("EUB")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        EuropeBetCom = 26,

        [Name("FTR Poker")]
        [Abbreviation("FTR")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        FTRPoker = 27,

        [Name("Poker GDFPLAY")]
        [Abbreviation("GDF")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerGDFPLAY = 28,

        [Name("Highrollers")]
        [Abbreviation("HR")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Highrollers = 29,

        [Name("Italy Live Poker")]
        [Abbreviation("ITL")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        ItalyLivePoker = 30,

        [Name("Poker Mania")]
        [Abbreviation("PMAN")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerMania = 31,

        [Name("Poker MIRA")]
        [Abbreviation("MIRA")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerMIRA = 32,

        [Name("Pokerdom.com")]
        [Abbreviation("PDOM")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerDom = 33,

        [Name("Pokermatch")]
        [Abbreviation("PMTCH")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Pokermatch = 34,

        [Name("RedArgentinaDePoker")]
        [Abbreviation("RA")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        RedArgentinaDePoker = 35,

        [Name("SekaBET.com")]
        [Abbreviation("SBPD")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        SekaBETCom = 36,

        [Name("Sekabet")]
        [Abbreviation("SBR")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Sekabet = 37,

        [Name("SpartanPoker.com")]
        [Abbreviation("SPP")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        SpartanPokerCom = 38,

        [Name("SportsBetting")]
        [Abbreviation("SPG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        SportsBetting = 39,

        [Name("TigerGaming")]
        [Abbreviation("TG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        TigerGaming = 40,

        [Name("Venezuela Poker Live")]
        [Abbreviation("VZLA")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        VenezuelaPokerLive = 41,

        [Name("X Master")]
        [Abbreviation("XM")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        XMaster = 42,

        [Name("PokerGrant")]
        [Abbreviation("PG")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        PokerGrant = 43,

        [Name("GrandPokerEu")]
        [Abbreviation("GPEU")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        GrandPokerEu = 44,

        [Name("Revolutionbets")]
        [Abbreviation("RVB")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Revolutionbets = 45,

        [Name("Vbet")]
        [Abbreviation("VBET")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Vbet = 46,

        [Name("Win2Day")]
        [Abbreviation("W2D")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        Win2Day = 47,

        [Name("WWin")]
        [Abbreviation("WWIN")]
        [HhConverters(new HhConverters[] { HhConverters.PlanetConverter })]
        WWin = 48,

        /// <summary>
        /// Stands for "every room" where a single room is chosen (range research); it is no room
        /// of its own, so RoomsHelper.AllRooms leaves it out.
        /// </summary>
        All = -1,
    }
}
