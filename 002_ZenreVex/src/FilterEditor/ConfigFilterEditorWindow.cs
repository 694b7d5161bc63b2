using System;
using Common;
using ProtoBuf;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Layout of the filter editor window kept between runs: the width of the action details panel.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigFilterEditorWindow : SingleFileObject<ConfigFilterEditorWindow>
    {
        private static ConfigFilterEditorWindow _i;

        /// <summary>
        /// The panel's width until a drag stores another.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double ActionDetailsPanelWidth = 250;

        public static ConfigFilterEditorWindow I
        {
            get { return _i ?? (_i = new ConfigFilterEditorWindow().Load()); }
        }
    }
}
