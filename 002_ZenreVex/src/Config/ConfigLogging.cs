/*
 * Holds the three logging switches as a lazily loaded shared settings object serialized with
 * protobuf.
 */
using System;
using System.Xml.Serialization;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [AutoView]
    [ViewModel(typeof(ConfigLogginViewModel))]
    [Config]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        private static ConfigLogging _i;

        /// <summary>
        /// IsRequired makes protobuf-net write the field even when false, so a switched-off value
        /// is stored explicitly.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool EnableHudLogging;

        [ProtoMember(2, IsRequired = true)]
        public bool EnableAutoImportLogging;

        [ProtoMember(3, IsRequired = true)]
        public bool EnableDatabaseLogging;

        public static ConfigLogging I
        {
            get { return _i ?? (_i = new ConfigLogging().Load()); }
        }
    }
}
