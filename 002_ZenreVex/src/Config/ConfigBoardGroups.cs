using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The filter groups (by id) that boards are sorted into on the flop, the turn and the river.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBoardGroupsViewModel))]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
        private static ConfigBoardGroups _i;

        public static ConfigBoardGroups I => _i ?? (_i = new ConfigBoardGroups().Load());

        [ProtoMember(1, OverwriteList = true)]
        public List<int> FlopGroups = new List<int>();

        [ProtoMember(2, OverwriteList = true)]
        public List<int> TurnGroups = new List<int>();

        [ProtoMember(3, OverwriteList = true)]
        public List<int> RiverGroups = new List<int>();
    }
}
