/*
 * Describes a named set of hands tied to a filter. It turns the set's list of hand ids into a SQL
 * query that reads those rows from the handhistory table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class HandsSet
    {
        //используется для поиска и сохранения набора
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public int FilterId;

        /// <summary>
        /// The ids are written into the query by GetHandsQuery in list order.
        /// </summary>
        [ProtoMember(4)]
        public List<int> HandsIds;

        [ProtoMember(5)]
        public string ProgressDescription;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandsQuery()
        {
            StringBuilder query = new StringBuilder("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");
            for(int i = 0; i < HandsIds.Count; i++)
            {
                // No comma follows the last id, so ids 5, 9 and 12 give "in (5,9,12)". An empty
                // list leaves "in ()".
                query.Append(HandsIds[i] + (i == HandsIds.Count - 1 ? "" : ","));
            }
            query.Append(")");
            return query.ToString();
        }
    }

    public class HitCaseOpp
    {
        public bool Hit;
        public bool Case;
        public bool Opp;
    }
}
