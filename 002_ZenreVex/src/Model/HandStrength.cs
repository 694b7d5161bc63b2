using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The hand strength conditions of a filter: the preflop range (one flag per starting hand)
    /// and the postflop hand strength card.
    /// </summary>
    [ProtoContract]
    public class HandStrength
    {
        public const int PreflopRangeSize = 169;

        /// <summary>
        /// One flag per starting hand; all set means any hand. OverwriteList keeps the stored array
        /// instead of appending it to the full one built here.
        /// </summary>
        [ProtoMember(1, OverwriteList = true)]
        public bool[] PreflopRange = Enumerable.Repeat(true, PreflopRangeSize).ToArray();

        [ProtoMember(2, IsRequired = true)]
        public bool IsFullPreflopRange = true;

        [ProtoMember(3)]
        public HandStrengthCard Card;

        /// <summary>
        /// True when the range is full and the card sets no condition.
        /// </summary>
        public bool IsDefalut()
        {
            return (PreflopRange == null || PreflopRange.All(x => x)) && (Card == null || Card.IsEmpty);
        }
    }
}
