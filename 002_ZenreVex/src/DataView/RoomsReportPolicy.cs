/*
 * Groups report hands by their room, so each row of the rooms report stands for one room.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class RoomsReportPolicy : IReportGroupPolicy
    {
        #region IReportGroupPolicy members

        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Room;
        }

        #endregion //IReportGroupPolicy members
    }
}
