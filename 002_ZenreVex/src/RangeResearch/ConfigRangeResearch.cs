/*
 * Holds one protobuf-serialized setting, a report popup profile id, exposed through a shared
 * instance that is created and loaded on first access.
 */
using Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        private static ConfigRangeResearch service;

        public static ConfigRangeResearch I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => service ?? (service = new ConfigRangeResearch().Load());
        }

        [ProtoMember(1)]
        public int ReportPopupProfileId;
    }
}
