/*
 * Decides how a diagram's hands are grouped for a list, based on how many hands it holds compared
 * with configured limits. For example, with a minimum of 10, a maximum of 1000 and 50 per group, 5
 * hands are all grouped, 300 hands come back in groups of 50, and 2000 hands give null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandListHelper
    {
        public static IEnumerable<HandGrouped> GetHandsGrouped(PostflopDiagramDataProxy data)
        {
            // A missing diagram gives null, the same result as too many hands.
            if (data == null)
                return null;

            if (ConfigPopupsOnStats.I.MinHandsCountToGroup > data.TotalHands)
                return data.GetAllHandsGrouped();

            if (data.TotalHands > ConfigPopupsOnStats.I.MaxHandsCountToGroup)
                return null;

            return data.GetHandsGrouped(ConfigPopupsOnStats.I.HandsPerGroup);
        }
    }
}
