/*
 * Stores four edge widths as doubles under protobuf tags 1 to 4 so they can be saved, and converts
 * them to a WPF Thickness for layout. Also provides a uniform-edge constructor, the largest edge,
 * a zero test and comma-joined text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable, ProtoContract]
    public partial class SerializableThickness
    {

        [ProtoMember( 1 )]
        public double Left;
        [ProtoMember( 2 )]
        public double Top;
        [ProtoMember( 3 )]
        public double Right;
        [ProtoMember( 4 )]
        public double Bottom;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializableThickness ( )
        {

        }

        /// <summary>
        /// Sets all four edges to the same value, e.g. 2 gives 2,2,2,2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializableThickness ( double edge ) : this(edge, edge, edge, edge) {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializableThickness ( double left, double top, double right, double bottom )
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double MaxEdgeValue ()
        {
            // For example, edges (1, 4, 2, 3) give 4. Negative edges are compared as they are.
            return Math.Max( Math.Max( Left, Top ), Math.Max( Right, Bottom ) );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness ToThickness ()
        {
            return new Thickness(Left, Top, Right, Bottom);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault ()
        {
            // Uses exact comparison, so an edge of 0.0000001 counts as set.
            return Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString ( )
        {
            return $"{Left},{Top},{Right},{Bottom}";
        }
    }
}
