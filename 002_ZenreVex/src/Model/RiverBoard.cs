using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// River board description for filters, laid out like TurnBoard: each member owns one bit and
    /// a board is an OR of members; None (0) sets no condition. Bits are stored, so a member keeps
    /// its bit.
    /// </summary>
    [ProtoContract]
    [Flags]
    public enum RiverBoard : ulong
    {
        None = 0x0,
        xxyyz = 0x1,
        xxxyz = 0x2,
        xxxyy = 0x4,
        xxxxy = 0x8,
        FiveFlushCardOnBoard = 0x10,
        FourFlushCardsOnBoard = 0x20,
        ThirdCardToFlush = 0x40,
        StraightOnBoard = 0x80,
        FourCardsInARow = 0x100,
        FourCardInRowWith1Gap = 0x200,
        RiverIsOvercard = 0x400,
        RiverCardA = 0x800,
        RiverCardK = 0x1000,
        RiverCardQ = 0x2000,
        RiverCardJ = 0x4000,
        RiverCardT = 0x8000,
        RiverCard9 = 0x10000,
        RiverCard8 = 0x20000,
        RiverCard72 = 0x40000,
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
}
