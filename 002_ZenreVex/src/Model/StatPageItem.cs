using System;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One item placed on a stat page: a stats table, a diagram, a popup, notes or hands, with its
    /// bounds on the page. The bounds are stored as four numbers so the model loads without WPF;
    /// NaN width or height leaves the size to the content.
    /// </summary>
    [ProtoContract]
    public class StatPageItem : ProtoObject
    {
        /// <summary>
        /// Identifies the item within its page, e.g. to keep a moved HUD item's offset.
        /// </summary>
        [ProtoMember(1)]
        public Guid IdInPage;

        [ProtoMember(2)]
        public ProtoObject Content;

        [ProtoMember(3)]
        public double X;

        [ProtoMember(4)]
        public double Y;

        [ProtoMember(5)]
        public double Width;

        [ProtoMember(6)]
        public double Height;

        [ProtoMember(7)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(8)]
        public BorderOptions Border;

        [ProtoMember(9)]
        public bool IsDisplayOptionsHidden;

        [ProtoIgnore]
        public Rect Bounds
        {
            get { return new Rect(X, Y, Width, Height); }
            set
            {
                X = value.X;
                Y = value.Y;
                Width = value.Width;
                Height = value.Height;
            }
        }

        /// <summary>
        /// The filter the item's content shows, or null when it shows none.
        /// </summary>
        public int? ContentFilterId => (Content as IFilterContainer)?.FilterId ?? (Content as IMultiEntityContainer<Filter>)?.EntityId;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }
    }
}
