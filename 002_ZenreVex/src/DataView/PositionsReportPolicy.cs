/*
 * Groups report hands by position, folding early seats into UTG and middle seats into MP so that
 * tables of different sizes share the same groups.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            // At a six-seat table MP1 moves one step earlier to UTG, which overrides the general
            // MP folding below; MP2 becomes MP.
            if (reportHandData.TableSize == 6)
            {
                if (reportHandData.Position == Positions.MP1)
                    return Positions.UTG;

                if (reportHandData.Position == Positions.MP2)
                    return Positions.MP;
            }

            // Position is a flag set, so any overlap with an EP flag counts; positions outside
            // both groups pass through unchanged.
            if (((reportHandData.Position) & (Positions.EP1 | Positions.EP2 | Positions.EP3)) > 0)
                return Positions.UTG;
            
            if (((reportHandData.Position) & (Positions.MP1 | Positions.MP2 | Positions.MP3)) > 0)
                return Positions.MP;

            return reportHandData.Position;
        }
    }
}
