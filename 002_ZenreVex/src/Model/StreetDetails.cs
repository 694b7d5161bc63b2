using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Street conditions that do not belong to one action: how many players saw the street and how
    /// big the pot was when it started.
    /// </summary>
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public Range InitialPlayersCountRange = new Range(2, 10);

        [ProtoMember(2)]
        public Range InitialPotRange = Range.ZeroToInf;

        public bool IsDefault()
        {
            return (InitialPlayersCountRange == null || InitialPlayersCountRange.Equals(new StreetDetails().InitialPlayersCountRange))
                   && (InitialPotRange == null || InitialPotRange.Equals(new StreetDetails().InitialPotRange));
        }
    }
}
