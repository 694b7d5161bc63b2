using System;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.Import
{
    /// <summary>
    /// The manual import's choices: how many months back to import (0: all, see
    /// ImportViewModel.MinDatePlayedToImport) and the last folder imported.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    public class ConfigImport : SingleFileObject<ConfigImport>
    {
        private static ConfigImport _i;

        /// <summary>
        /// How often the cached players' statistics are written during an import.
        /// </summary>
        public const int SavePlayersCacheIntervalSec = 300;

        [ProtoMember(1, IsRequired = true)]
        public int LastMonthsToImport;

        [ProtoMember(2)]
        public string LastImportDirectory;

        public static ConfigImport I => _i ?? (_i = new ConfigImport().Load());
    }
}
