/*
 * Answers VersionInfoRequest with the newest version, its required flag and fifteen link strings,
 * most in pairs whose names end in En and Ru; SessionLordUrl stands alone.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The newest program version ("a.b.c.d"), whether updating to it is required, and the links
    /// the program shows (read by ExternalUrlProvider.ReadLinksFromVersionInfo, one field per link).
    /// </summary>
    [ProtoContract]
    public class VersionInfo
    {
        /// <summary>
        /// The ProtoMember numbers are the wire tags: renumbering or reusing one makes older peers
        /// read the wrong field.
        /// </summary>
        [ProtoMember(1)]
        public string CurrentVersion;

        [ProtoMember(2)]
        public bool IsRequired;

        /// <summary>
        /// A link the server leaves null is not written, and the reader keeps the field null.
        /// </summary>
        [ProtoMember(3)]
        public string StarsHelperUrlEn;

        [ProtoMember(4)]
        public string StarsHelperUrlRu;

        [ProtoMember(5)]
        public string SessionLordUrl;

        [ProtoMember(6)]
        public string IPokerToolsEn;

        [ProtoMember(7)]
        public string IPokerToolsRu;

        [ProtoMember(8)]
        public string MPNToolsUrlEn;

        [ProtoMember(9)]
        public string MPNToolsUrlRu;

        [ProtoMember(10)]
        public string WPNToolsUrlEn;

        [ProtoMember(11)]
        public string WPNToolsUrlRu;

        [ProtoMember(12)]
        public string StarsCaptionUrlEn;

        [ProtoMember(13)]
        public string StarsCaptionUrlRu;

        [ProtoMember(14)]
        public string PartyCaptionUrlEn;

        [ProtoMember(15)]
        public string PartyCaptionUrlRu;

        [ProtoMember(16)]
        public string PacificCaptionUrlEn;

        [ProtoMember(17)]
        public string PacificCaptionUrlRu;
    }
}
