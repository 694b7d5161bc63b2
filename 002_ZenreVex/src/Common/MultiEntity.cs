/*
 * Base for named model entities that are saved with protobuf. Id, Name, IsBase, Description and
 * the pack fields go under tags 1 to 8, and tags 10 to 25 mark which subtype a stream holds.
 * ProtoObject registers MultiEntity itself as one of its own subtypes, so these tags form a second
 * level. Entities sort by Name and print as their Name.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Each number identifies one subtype in stored data, so reassigning a number would misread
    /// existing streams. The numbers must also stay clear of the member tags 1 to 8.
    /// </summary>
    [Serializable]
    [ProtoContract, ProtoInclude(10, typeof(Model.Filter))]
    [ProtoInclude(11, typeof(Model.FilterGroup))]
    [ProtoInclude(12, typeof(Model.StatPage))]
    [ProtoInclude(13, typeof(Model.HudProfile))]
    [ProtoInclude(14, typeof(Model.PopupProfile))]
    [ProtoInclude(15, typeof(Model.PlayerTypeProfile))]
    [ProtoInclude(16, typeof(Model.TemplatedBorder))]
    [ProtoInclude(17, typeof(Model.TemplatedBackground))]
    [ProtoInclude(18, typeof(Model.TemplatedFont))]
    [ProtoInclude(19, typeof(Model.Template<BorderOptions>))]
    [ProtoInclude(20, typeof(Model.Template<FontOptions>))]
    [ProtoInclude(21, typeof(Model.Template<Model.CellBackground>))]
    [ProtoInclude(22, typeof(Model.ExpressionStat))]
    [ProtoInclude(23, typeof(Model.Badge))]
    [ProtoInclude(24, typeof(RangeResearch.RangeReport))]
    [ProtoInclude(25, typeof(Model.PlayerAlias))]
    public class MultiEntity : ProtoObject, IComparable<MultiEntity>, IHasId
    {
        [ProtoMember(1)]
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(2)]
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(3)]
        public bool IsBase { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(4)]
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(5)]
        public string PackId;
        [ProtoMember(6)]
        public string PackName;
        [ProtoMember(7)]
        public bool IsHiddenInEditor;
        [ProtoMember(8)]
        public bool ShouldBeRemovedIfNotPurchased;
        /// <summary>
        /// Any non-whitespace PackId locks the entity. A null, empty or whitespace PackId leaves it
        /// unlocked.
        /// </summary>
        public bool IsLocked { [MethodImpl(MethodImplOptions.NoInlining)] get { return !string.IsNullOrWhiteSpace(PackId); } }
        /// <summary>
        /// This property has no ProtoMember tag, so protobuf neither writes nor reads it.
        /// </summary>
        public string PathDirectory { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo ( MultiEntity other )
        {
            // A null other sorts before this one. Names compare by ordinal character codes, so
            // 'Zed' precedes 'apple', and a null Name sorts first.
            if(other == null)
            {
                return 1;
            }
            return string.Compare( this.Name, other.Name, StringComparison.Ordinal );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString ( )
        {
            return Name;
        }
    }
}
