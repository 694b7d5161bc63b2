using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The serial key the server has verified on registration; none until then.
    /// </summary>
    [ProtoContract]
    public class ConfigSerialKey : SingleFileObject<ConfigSerialKey>
    {
        private static ConfigSerialKey _i;

        [ProtoMember(1)]
        public Guid? SerialKey;

        public static ConfigSerialKey I => _i ?? (_i = new ConfigSerialKey().Load());
    }
}
