using System.Collections.Generic;
using System.Linq;
using global::Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The short number each filter has in the compact statistics data. Filter ids are random
    /// ints, so each filter gets the next free number the first time it is asked for, and the
    /// numbers are kept so stored statistics keep their filters.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterShortIds : SingleFileObject<ConfigFilterShortIds>
    {
        private static ConfigFilterShortIds _i;
        private static readonly object Sync = new object();

        [ProtoMember(1)]
        public Dictionary<int, ushort> ShortIds = new Dictionary<int, ushort>();

        public static ConfigFilterShortIds I
        {
            get
            {
                lock (Sync)
                    return _i ?? (_i = new ConfigFilterShortIds().Load());
            }
        }

        /// <summary>
        /// The filter's short number; 0 for no filter (id 0).
        /// </summary>
        public ushort Get(int filterId)
        {
            if (filterId == 0)
                return 0;

            lock (Sync)
            {
                if (ShortIds.TryGetValue(filterId, out var shortId))
                    return shortId;

                shortId = (ushort)(ShortIds.Count == 0 ? 1 : ShortIds.Values.Max() + 1);
                ShortIds.Add(filterId, shortId);
                Save();
                return shortId;
            }
        }
    }
}
