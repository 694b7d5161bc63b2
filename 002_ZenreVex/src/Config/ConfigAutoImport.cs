using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The poker clients' hand-history folders the automatic import watches, and the server last
    /// used to import another tracker's database.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigAutoImportViewModel))]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        private static ConfigAutoImport _i;

        [ProtoMember(1)]
        public List<string> HandHistoryDirectories = new List<string>();

        [ProtoMember(2)]
        public ServerConnection SideServerConnection;

        public static ConfigAutoImport I => _i ?? (_i = new ConfigAutoImport().Load());
    }
}
