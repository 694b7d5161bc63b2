using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand strength expression: cells joined by operators, in the order they are written, e.g.
    /// cell, And, cell, Or, Not, cell.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        /// <summary>
        /// HandStrengthCardCell and HandStrengthCardOperator items.
        /// </summary>
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();

        public IEnumerable<HandStrengthCardCell> Cells => Items?.OfType<HandStrengthCardCell>() ?? Enumerable.Empty<HandStrengthCardCell>();

        public IEnumerable<HandStrengthCardOperator> Operators => Items?.OfType<HandStrengthCardOperator>() ?? Enumerable.Empty<HandStrengthCardOperator>();

        /// <summary>
        /// No cell sets a condition.
        /// </summary>
        public bool IsEmpty => !Cells.Any(x => !x.IsEmpty);
    }
}
