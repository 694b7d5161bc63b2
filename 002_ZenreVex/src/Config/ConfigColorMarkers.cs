using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers the user can put on players.
    /// </summary>
    [Config]
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        private static ConfigColorMarkers _i;

        public static ConfigColorMarkers I => _i ?? (_i = new ConfigColorMarkers().Load());

        [ProtoMember(1, OverwriteList = true)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();
    }
}
