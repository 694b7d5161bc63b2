using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// What SubscriptionView shows of the licence answer: the subscription's dates and stake
    /// limits (kept in cents, as LicenseProvider compares them), the rooms whose stakes it allows
    /// and when the purchased packs run out.
    /// </summary>
    public class SubscriptionValues
    {
        public SubscriptionValues(LicenseInfoAnswer answer, RSACryptoServiceProvider decryptor)
        {
            var subscriptionInfo = answer?.SubscriptionInfo(decryptor);
            if (subscriptionInfo == null)
                return;

            DateStarts = subscriptionInfo.DateStarts;
            DateEnds = subscriptionInfo.DateEnds;
            MaxBuyInString = ToDollars(subscriptionInfo.MaxBuyIn);
            MaxBbNlCashString = ToDollars(subscriptionInfo.NlCashMaxBb);
            MaxBbLimCashString = ToDollars(subscriptionInfo.LimCashMaxBb);

            // LicenseProvider.Hits applies an active, unexpired subscription's limits in every room.
            IsPokerStrategyStakesAllowed = IsIpokerStakesAllowed = subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now;

            // The first of the active packs (those LicenseProvider.IsPackPurchased takes) to end.
            var packs = answer.PurchasedPacksInfo(decryptor);
            var activePacksEnds = packs.GetActivePacksIds().Select(x => packs.DateEndsByPackId[x]).ToList();
            PacksExpireMessage = activePacksEnds.Count > 0 ? "Packs expire " + activePacksEnds.Min().ToShortDateString() : string.Empty;
        }

        public DateTime DateStarts { get; }

        public DateTime DateEnds { get; }

        public string MaxBuyInString { get; }

        public string MaxBbNlCashString { get; }

        public string MaxBbLimCashString { get; }

        public string PacksExpireMessage { get; }

        public bool IsPokerStrategyStakesAllowed { get; }

        public bool IsIpokerStakesAllowed { get; }

        private static string ToDollars(int cents) => "$" + (cents / 100.0).ToString("0.##", CultureInfo.InvariantCulture);
    }
}
