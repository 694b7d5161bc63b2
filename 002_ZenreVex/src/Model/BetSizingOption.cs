/*
 * Holds one bet sizing option that protobuf-net can serialize, made of an action type, a hand
 * stage, amount and stack ranges, and flags for what the amount is measured against. The fluent
 * setters change this same instance and return it, so calls can be chained. Equals compares the
 * fields one by one, and GetKey reduces the option to its action type and hand stage.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BetSizingOption : System.IEquatable<BetSizingOption>
    {
        [ProtoMember(1)]
        public int IdShort;
        [ProtoMember(2)]
        public string Description;
        /// <summary>
        /// IsRequired makes protobuf-net write this member even when it holds its default value.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public ActionTypes ActionType;
        [ProtoMember(5, IsRequired = true)]
        public HandStage HandStage;
        [ProtoMember(6)]
        public Range AmountRange;
        [ProtoMember(7, IsRequired = true)]
        public bool ToPot;
        [ProtoMember(8)]
        public bool InBB;
        [ProtoMember(9)]
        public bool ToPrevAction;
        [ProtoMember(10)]
        public Range StacksizeToXRange;
        [ProtoMember(11)]
        public bool IsAllin;
        [ProtoMember(12)]
        public bool NotAllin;
        [ProtoMember(13)]
        public bool InM;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithAmountRange(double left, double right)
        {
            // This replaces any earlier range and returns this instance for chaining.
            AmountRange = new Range(left, right);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetInBB(bool value = true)
        {
            // ToPot is cleared even when value is false, so SetInBB(false) leaves both ToPot and
            // InBB off.
            ToPot = false;
            InBB = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetToPrevAction(bool value = true)
        {
            // As in SetInBB, ToPot is cleared whatever value is passed.
            ToPot = false;
            ToPrevAction = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithStackToPrevAction(double from, double to)
        {
            // Unlike SetToPrevAction, this leaves ToPot as it was.
            ToPrevAction = true;
            StacksizeToXRange = new Range(from, to);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(BetSizingOption other)
        {
            // A null argument gives false. The comparison stops at the first field that differs.
            return !ReferenceEquals(other, null)
                && other.IdShort == IdShort
                && other.Description == Description
                && other.ActionType == ActionType
                && other.HandStage == HandStage
                && other.AmountRange.Equals(AmountRange)
                && other.ToPot == ToPot
                && other.InBB == InBB
                && other.ToPrevAction == ToPrevAction
                && other.StacksizeToXRange.Equals(StacksizeToXRange)
                && other.IsAllin == IsAllin
                && other.NotAllin == NotAllin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOptionKey GetKey()
        {
            // Only ActionType and HandStage are copied, so options that differ just in ranges or
            // flags get equal keys.
            BetSizingOptionKey key = new BetSizingOptionKey();
            key.ActionType = ActionType;
            key.HandStage = HandStage;
            return key;
        }
    }
}
