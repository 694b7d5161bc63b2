/*
 * Holds three protobuf-serialized settings classes for the background, border and font dialogs,
 * all shaped alike: a bool flag, an int id and an options value. Each class exposes one shared
 * instance through I, which is created and loaded through its SingleFileObject base on first
 * access and reused afterwards.
 */
using ProtoBuf;
using ZenreVex.Common;
using Common;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : SingleFileObject<ConfigEditorBackgroundDialog>
    {
        private static ConfigEditorBackgroundDialog _i;
        public static ConfigEditorBackgroundDialog I
        {
            // Load runs only while _i is null, so every later read returns the same object and
            // sees any field changes made through it.
            get { return _i ?? (_i = new ConfigEditorBackgroundDialog().Load()); }
        }

        /// <summary>
        /// Tags 1 to 3 key the stored fields in each class; renumbering them would misread data
        /// saved earlier.
        /// </summary>
        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBackground;

        [ProtoMember(2)]
        public int LastAppliedTemplatedBackgroundId;

        [ProtoMember(3)]
        public Model.CellBackground LastAppliedCustomBackground;
    }

    [ProtoContract]
    public class ConfigEditorBorderDialog : SingleFileObject<ConfigEditorBorderDialog>
    {
        private static ConfigEditorBorderDialog _i;
        public static ConfigEditorBorderDialog I
        {
            get { return _i ?? (_i = new ConfigEditorBorderDialog().Load()); }
        }

        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBorder;

        [ProtoMember(2)]
        public int LastAppliedTemplatedBorderId;

        [ProtoMember(3)]
        public BorderOptions LastAppliedCustomBorder;
    }

    [ProtoContract]
    public class ConfigEditorFontDialog : SingleFileObject<ConfigEditorFontDialog>
    {
        private static ConfigEditorFontDialog _i;
        public static ConfigEditorFontDialog I
        {
            get { return _i ?? (_i = new ConfigEditorFontDialog().Load()); }
        }

        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedFont;

        [ProtoMember(2)]
        public int LastAppliedTemplatedFontId;

        [ProtoMember(3)]
        public FontOptions LastAppliedFont;
    }
}
