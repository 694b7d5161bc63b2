using System;
using System.Globalization;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// What SubscriptionView shows of the subscription the server answered with: its dates and
    /// stake limits (kept in cents, as LicenseProvider compares them).
    /// </summary>
    public class SubscriptionValues
    {
        public SubscriptionValues(SubscriptionInfo subscriptionInfo)
        {
            if (subscriptionInfo == null)
                return;

            DateStarts = subscriptionInfo.DateStarts;
            DateEnds = subscriptionInfo.DateEnds;
            MaxBuyInString = ToDollars(subscriptionInfo.MaxBuyIn);
            MaxBbNlCashString = ToDollars(subscriptionInfo.NlCashMaxBb);
            MaxBbLimCashString = ToDollars(subscriptionInfo.LimCashMaxBb);
        }

        public DateTime DateStarts { get; }

        public DateTime DateEnds { get; }

        public string MaxBuyInString { get; }

        public string MaxBbNlCashString { get; }

        public string MaxBbLimCashString { get; }

        private static string ToDollars(int cents) => "$" + (cents / 100.0).ToString("0.##", CultureInfo.InvariantCulture);
    }
}
