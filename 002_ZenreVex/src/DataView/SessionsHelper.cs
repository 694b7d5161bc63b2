using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class SessionsHelper
    {
        /// <summary>
        /// The longest pause between two hands of one session; a longer pause starts a new one.
        /// </summary>
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Splits cash hands into sessions in the order they were played: a hand played less than
        /// MaxInactiveIntervalInSession after the previous one joins its session. The summary adds
        /// up every session.
        /// </summary>
        public static List<CashSession> GetSessions(IEnumerable<ReportHandData> handDatas, out SessionsSummary summary)
        {
            var sessions = new List<CashSession>();
            summary = new SessionsSummary();
            CashSession current = null;

            foreach (ReportHandData handData in handDatas.OrderBy(x => x.Date))
            {
                if (current != null && handData.Date - current.DateEnds < MaxInactiveIntervalInSession)
                {
                    current.Add(handData);
                    continue;
                }

                current = new CashSession(handData);
                sessions.Add(current);
            }

            foreach (CashSession session in sessions)
                summary.Add(session);

            return sessions;
        }
    }
}
