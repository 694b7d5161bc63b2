using Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Settings of the HUD/popup editor kept between sessions; the hand history last pasted for
    /// preview is shared with the replayer.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor _i;

        public static ConfigPopupHudEditor I => _i ?? (_i = new ConfigPopupHudEditor().Load());

        [ProtoMember(9)]
        public string PreviewedHandHistory;
    }
}
