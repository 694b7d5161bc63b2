using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The content packs bought with a serial key, each with the time its purchase ends.</summary>
    [ProtoContract]
    public class PurchasedPacksInfo
    {
        [ProtoMember(1)]
        public Dictionary<string, DateTime> DateEndsByPackId = new Dictionary<string, DateTime>();

        public List<string> GetActivePacksIds()
        {
            return DateEndsByPackId.Where(x => x.Value > DateTime.Now).Select(x => x.Key).ToList();
        }
    }
}
