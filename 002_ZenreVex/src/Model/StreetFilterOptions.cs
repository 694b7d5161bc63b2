using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The conditions of one street of a filter: rows of actions and the street's details.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        /// <summary>
        /// Written even for Preflop (0), so a stored preflop entry does not read back as unset.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public Streets Street;

        [ProtoMember(2)]
        public List<ActionRow> ActionRows = new List<ActionRow>();

        /// <summary>
        /// Null when the details are at their defaults.
        /// </summary>
        [ProtoMember(3)]
        public StreetDetails StreetDetails;

        public bool IsDefault()
        {
            return (ActionRows == null || ActionRows.All(x => x.IsDefault()))
                   && (StreetDetails == null || StreetDetails.IsDefault());
        }
    }
}
