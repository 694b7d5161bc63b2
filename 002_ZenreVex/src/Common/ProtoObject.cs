/*
 * Defines the empty root class of the protobuf hierarchy. A stream read as ProtoObject can carry
 * any registered subtype, including MultiEntity, which registers further subtypes of its own.
 * Existing tags must keep their types so stored data still reads back.
 */
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Root of the protobuf hierarchy; tags 101 to 117 select the subtype when
    /// reading, and existing tags must keep their types.
    /// </summary>
    [Serializable]
    [ProtoContract, ProtoInclude(101, typeof(Model.TextCellContent))]
    [ProtoInclude(102, typeof(Model.StatsTable))]
    [ProtoInclude(103, typeof(Model.StatPageItem))]
    [ProtoInclude(104, typeof(Model.NicknameCellContent))]
    [ProtoInclude(105, typeof(Model.StatCellContent ))]
    [ProtoInclude(106, typeof(Model.NotesContainer))]
    [ProtoInclude(107, typeof(MultiEntity))]
    [ProtoInclude(108, typeof(Model.HandsContainer))]
    [ProtoInclude(109, typeof(Model.PreflopDiagramOptions))]
    [ProtoInclude(110, typeof(Model.Popup))]
    [ProtoInclude(111, typeof(Model.PostflopDiagramCellContent))]
    [ProtoInclude(112, typeof(Model.HandStrengthCardCell))]
    [ProtoInclude(113, typeof(Model.HandStrengthCardOperator))]
    [ProtoInclude(114, typeof(Model.HandStrengthCard))]
    [ProtoInclude(115, typeof(Model.NotesIconCellContent))]
    [ProtoInclude(116, typeof(Model.BadgeCellContent))]
    [ProtoInclude(117, typeof(Model.HandsCounterCellContent))]
    public class ProtoObject
    {
        /// <summary>
        /// Takes no arguments and adds no state, so all serialized data lives in the subtypes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtoObject ( )
        {
        }
    }
}
