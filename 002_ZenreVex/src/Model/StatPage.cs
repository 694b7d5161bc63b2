using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One tab of a popup or HUD: its title and the items placed on it.
    /// </summary>
    [ProtoContract]
    public class StatPage : MultiEntity
    {
        [ProtoMember(1)]
        public string Title;

        [ProtoMember(2)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();

        /// <summary>
        /// A deep copy of the page and its items.
        /// </summary>
        public StatPage Clone()
        {
            return this.CloneByProto();
        }
    }
}
