using System;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The subscription of a serial key. The stake limits are in hundredths of a currency unit.</summary>
    [ProtoContract]
    public class SubscriptionInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public DateTime DateStarts;

        [ProtoMember(3)]
        public DateTime DateEnds;

        /// <summary>The highest no-limit cash big blind.</summary>
        [ProtoMember(4)]
        public int NlCashMaxBb;

        /// <summary>The highest limit cash big blind.</summary>
        [ProtoMember(5)]
        public int LimCashMaxBb;

        /// <summary>The highest tournament buy-in.</summary>
        [ProtoMember(6)]
        public int MaxBuyIn;

        [ProtoMember(7)]
        public bool IsBoundToNickname;
    }
}
