/*
 * Row and column counts stored under protobuf tags 1 and 2, with equality based on both counts.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable, ProtoContract]
    public class TableSize : IEquatable<TableSize>
    {

        [ProtoMember( 1 )]
        public int Rows { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember( 2 )]
        public int Columns { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableSize()
        {
            
        }

        /// <summary>
        /// A size of the given columns and rows.
        /// </summary>
        public TableSize(int columns, int rows)
        {
            // Columns come first in the arguments, so new TableSize(3, 2) means 2 rows by 3
            // columns.
            Columns = columns;
            Rows = rows;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals ( TableSize other )
        {
            // Two sizes match only when both counts match, e.g. 2 rows by 3 columns differs from 3
            // rows by 2.
            return other.Rows == Rows && other.Columns == Columns;
        }
    }
}
