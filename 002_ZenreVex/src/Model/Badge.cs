using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.Model
{
    /// <summary>
    /// A mark shown for a player while its boolean expression over his statistics holds: either
    /// a text or an image from the Images folder.
    /// </summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression StatisticalExpression = new StatisticalExpression();

        [ProtoMember(2)]
        public bool IsText;

        [ProtoMember(3)]
        public string Text;

        /// <summary>
        /// The image's file name within the Images folder.
        /// </summary>
        [ProtoMember(4)]
        public string ImageFileName;

        /// <summary>
        /// A colour name or #ARGB string.
        /// </summary>
        [ProtoMember(5)]
        public string Background;

        [ProtoMember(6)]
        public BorderOptions Border = new BorderOptions();

        [ProtoMember(7)]
        public FontOptions FontOptions = FontOptions.Default;

        public string ImageFilePath => Directories.Images + "\\" + ImageFileName;
    }
}
