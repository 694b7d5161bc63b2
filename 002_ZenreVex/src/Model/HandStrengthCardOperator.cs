using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The operator between two cells of a hand strength card.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        /// <summary>
        /// Written even for Or (0).
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator;
    }
}
