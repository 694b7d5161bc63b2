/*
 * Defines the bit-flag sets that board-texture and hand-value conditions are expressed in, along
 * with the preflop diagram style and fixed board lengths. FlopBoard, TurnBoard and HandValues give
 * each condition its own bit in a ulong, so any selection of conditions fits in one OR-ed mask.
 * All four enums are marked ProtoContract for protobuf-net, which writes enum members by their
 * numbers.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Numbered by position, so protobuf-net writes NoGridNoAbbreviations as 0 and Abbreviations as
    /// 2; reordering the members would change those numbers.
    /// </summary>
    [ProtoContract]
    public enum PreflopDiagramSizes
    {
        NoGridNoAbbreviations,
        GridNoAbbreviations,
        Abbreviations
    }

    /// <summary>
    /// Each member is one bit with an explicit value, so a selection is the OR of its members, e.g.
    /// HighCardA | SecondCardK = 0x80800, and the members can be reordered without changing any
    /// value; every value here fits in 32 bits.
    /// </summary>
    [ProtoContract]
    [Flags]
    public enum FlopBoard : ulong
    {
        ThreeOnBoard = 0x1,
        BoardPairedAboveThirdCard = 0x2,
        BoardPairedBelowThirdCard = 0x4,
        AllThreeCardsOfOneSuit = 0x8,
        ExactlyTwoCardsOfOneSuit = 0x10,
        AllThreeCardsOfDifferrentSuit = 0x20,
        AllThreeCardsInARow = 0x40,
        CardsAreInARow1Gap = 0x80,
        CardsAreInARow2Gap = 0x100,
        AnyTwoCardsAreConnected = 0x200,
        TwoCardsAreGapped = 0x400,
        HighCardA = 0x800,
        HighCardK = 0x1000,
        HighCardQ = 0x2000,
        HighCardJ = 0x4000,
        HighCardT = 0x8000,
        HighCard9 = 0x10000,
        HighCard8 = 0x20000,
        HighCard72 = 0x40000,
        SecondCardK = 0x80000,
        SecondCardQ = 0x100000,
        SecondCardJ = 0x200000,
        SecondCardT = 0x400000,
        SecondCard9 = 0x800000,
        SecondCard8 = 0x1000000,
        SecondCard72 = 0x2000000,
        ThirdCardQ = 0x4000000,
        ThirdCardJ = 0x8000000,
        ThirdCardT = 0x10000000,
        ThirdCard9 = 0x20000000,
        ThirdCard8 = 0x40000000,
        ThirdCard72 = 0x80000000
    }

    /// <summary>
    /// SecondCard8 (0x100000000) and SecondCard72 (0x200000000) use bits 32 and 33, which a uint or
    /// int base could not hold, so the ulong base is required; combining works as in FlopBoard,
    /// e.g. TurnCardA | HighCardA = 0x80800.
    /// </summary>
    [ProtoContract]
    [Flags]
    public enum TurnBoard : ulong
    {
        xxyz = 0x1,
        xxyy = 0x2,
        xxxy = 0x4,
        xxxx = 0x8,
        AllFourCardsOfOneSuit = 0x10,
        TurnIsTheThirdCardOfSuit = 0x20,
        FourDifferentSuitOnBoard = 0x40,
        AllFourCardsInRow = 0x80,
        AllFourCardsInRowWithGap = 0x100,
        TurnIsAnOverCard = 0x200,
        AtLeast2CardsWith1Gap = 0x400,
        TurnCardA = 0x800,
        TurnCardK = 0x1000,
        TurnCardQ = 0x2000,
        TurnCardJ = 0x4000,
        TurnCardT = 0x8000,
        TurnCard9 = 0x10000,
        TurnCard8 = 0x20000,
        TurnCard72 = 0x40000,
        HighCardA = 0x80000,
        HighCardK = 0x100000,
        HighCardQ = 0x200000,
        HighCardJ = 0x400000,
        HighCardT = 0x800000,
        HighCard9 = 0x1000000,
        HighCard8 = 0x2000000,
        HighCard72 = 0x4000000,
        SecondCardK = 0x8000000,
        SecondCardQ = 0x10000000,
        SecondCardJ = 0x20000000,
        SecondCardT = 0x40000000,
        SecondCard9 = 0x80000000,
        SecondCard8 = 0x100000000,
        SecondCard72 = 0x200000000
    }

    /// <summary>
    /// Trips and Set sit at bits 34 and 35, beyond 32 bits. A mask such as TopPair | OverPair is
    /// 0x8100. x.HasFlag(NoValues) is true for every x because NoValues is 0, so an empty mask has
    /// to be found with == NoValues. The aliases below are written as member names rather than
    /// numbers, so each one follows its target if that bit changes.
    /// </summary>
    [ProtoContract]
    [Flags]
    public enum HandValues : ulong
    {
        Air = 0x1UL,
        Ahigh = 0x2UL,
        Khigh = 0x4UL,
        Qhigh = 0x8UL,
        J2High = 0x10UL,
        AirWithTwoOvercards = 0x20UL,
        AirWithOneOvercard = 0x40UL,
        AirWithNoOvercards = 0x80UL,
        TopPair = 0x100UL,
        MiddlePair = 0x200UL,
        LowPair = 0x400UL,
        TopPairTopKicker = 0x800UL,
        TopPairSecondKicker = 0x1000UL,
        TopPairThirdOrLessKicker = 0x2000UL,
        MiddlePairTopKicker = 0x4000UL,
        OverPair = 0x8000UL,
        PocketMiddlePair = 0x10000UL,
        PocketLowPair = 0x20000UL,
        TwoPairs = 0x40000UL,
        Straight = 0x80000UL,
        Flush = 0x100000UL,
        FullHouseOrQuads = 0x200000UL,
        ComboDrawWithPair = 0x400000UL,
        ComboDrawWithoutPair = 0x800000UL,
        FlushDraw = 0x1000000UL,
        StraightDraw = 0x2000000UL,
        AhighFlushDraw = 0x4000000UL,
        Gutshot = 0x8000000UL,
        BackdoorFlushDraw = 0x10000000UL,
        Trips = 0x400000000UL,
        Set = 0x800000000UL,

        /// <summary>
        /// No flag set.
        /// </summary>
        NoValues = 0UL,

        /// <summary>
        /// The names HandValueEvaluator builds the mask with; each is the same bit as the category
        /// above that it stands for, so stored masks keep their meaning.
        /// </summary>
        HighCard_a = Air,
        HighCard_K = Ahigh,
        HighCard_Q = Khigh,
        HighCard_J = Qhigh,
        HighCard_low = J2High,
        HighCard_2over = AirWithTwoOvercards,
        HighCard_1over = AirWithOneOvercard,
        HighCard_noover = AirWithNoOvercards,
        Pair_top = TopPair,
        Pair_middle = MiddlePair,
        Pair_low = LowPair,
        Top1Kick = TopPairTopKicker,
        Top2Kick = TopPairSecondKicker,
        Top3Kick = TopPairThirdOrLessKicker,
        Middle1Kick = MiddlePairTopKicker,
        PocketMidPair = PocketMiddlePair,
        Pair_two_overStrength = TwoPairs,
        Set_over = Trips,
        SetMid = Set,
        StrongSpot = FullHouseOrQuads,
        StrongDraw = ComboDrawWithPair,
        Draw_2over = ComboDrawWithoutPair,
        AhighInFDro = AhighFlushDraw,
        BackdoorFD = BackdoorFlushDraw,
    }

    /// <summary>
    /// These are const fields, so their values are compiled into every assembly that reads them; a
    /// changed value only reaches code that is rebuilt.
    /// </summary>
    public static class BoardLengths
    {
        public const int Flop = 23;
        public const int Turn = 13;
        public const int River = 13;
    }
}
