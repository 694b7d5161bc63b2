using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Settings of the HUD/popup editor kept between sessions: panel widths and states, recent
    /// table sizes and backgrounds, the last popup profile and the hand history used for preview.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor _i;

        /// <summary>
        /// Loaded once on first access.
        /// </summary>
        public static ConfigPopupHudEditor I
        {
            get { return _i ?? (_i = new ConfigPopupHudEditor().Load()); }
        }

        /// <summary>
        /// The side panels start at the editor window's narrowest panel width (EditorWindow.MIN_WIDTH).
        /// </summary>
        [ProtoMember(1)]
        public double PropertiesPanelWidth = 325;

        [ProtoMember(2)]
        public double FiltersTreeWidth = 325;

        [ProtoMember(3)]
        public bool IsPropertiesPanelCollapsed;

        [ProtoMember(4)]
        public bool IsFiltersPanelCollapsed;

        [ProtoMember(5)]
        public int LastSelectedPopupProfileId;

        [ProtoMember(6)]
        public List<TableSize> LastAddedTableSizes = new List<TableSize>();

        [ProtoMember(7)]
        public List<string> LastSelectedBackgrounds = new List<string>();

        [ProtoMember(8)]
        public PostflopDiagramDragInfo LastPostflopDiagramInfo = new PostflopDiagramDragInfo();

        [ProtoMember(9)]
        public string PreviewedHandHistory;
    }
}
