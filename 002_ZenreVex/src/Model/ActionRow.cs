using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One row of actions on a street; the actions must happen in this order.
    /// </summary>
    [ProtoContract]
    public class ActionRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        public bool IsDefault()
        {
            return Actions == null || Actions.Count == 0;
        }
    }
}
