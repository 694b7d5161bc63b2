/*
 * Decides whether a hand falls within what the user's trial or subscription covers, whether a
 * nickname may be used, and which packs have been purchased. Trial, subscription and pack data are
 * obtained by decrypting stored answers with an RSA provider. An active, unexpired trial admits
 * every hand. Otherwise an active subscription caps the tourney buy-in or the cash big blind, and
 * amounts are multiplied by 100 before being compared with those caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public partial class LicenseProvider
    {
        public static LicenseInfoAnswer LicenseInfoAnswer;

        public static TrialInfoAnswer TrialInfoAnswer;

        private static HashSet<string> allowedPackIds;

        public static RSACryptoServiceProvider Decryptor;

        public static List<NicknameRoom> AllowedNicknames = new List<NicknameRoom>(); 

        public static List<NicknameRoom> ProhibitedNickanmes = new List<NicknameRoom>(); 

        private static object nicknameFlowLockObject = new object();

        /// <summary>
        /// Takes the decryptor from the workflow rather than from the static Decryptor field.
        /// Example: with NlCashMaxBb of 50, a no-limit hand with a 0.25 big blind gives 25 &lt;=
        /// 50, so it returns true; a 1.00 blind gives 100 and returns false.
        /// </summary>
        public static bool Hits(Hand hand)
        {
            RSACryptoServiceProvider decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;
            if (TrialInfoAnswer != null)
            {
                var trialInfo = TrialInfoAnswer.TrialInfo(decryptor);
                if (trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
                {
                    return true;
                }
            }
            if (LicenseInfoAnswer != null)
            {
                var subscriptionInfo = LicenseInfoAnswer.SubscriptionInfo(decryptor);
                if (subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now)
                {
                    if (hand.IsTourney)
                    {
                        return hand.TournamentInfo.BuyIn*100 <= subscriptionInfo.MaxBuyIn;
                    }
                    if (hand.IsLimit)
                    {
                        return hand.BBAmount*100 <= subscriptionInfo.LimCashMaxBb;
                    }
                    return hand.BBAmount*100 <= subscriptionInfo.NlCashMaxBb;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same rules as the other overload, but to infos that are already decrypted,
        /// and either of them may be null. When neither is active, it falls back to fixed free
        /// limits: a tourney buy-in up to 9, a limit big blind up to 1, or a no-limit big blind up
        /// to 0.25, each with a small tolerance for floating-point error.
        /// </summary>
        public static bool Hits(Hand hand, TrialInfo trialInfo, SubscriptionInfo subscriptionInfo)
        {
            if (trialInfo != null && trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
            {
                return true;
            }
            if (subscriptionInfo != null && subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now)
            {
                if (hand.IsTourney)
                {
                    return hand.TournamentInfo.BuyIn*100 <= subscriptionInfo.MaxBuyIn;
                }
                if (hand.IsLimit)
                {
                    return hand.BBAmount*100 <= subscriptionInfo.LimCashMaxBb;
                }
                return hand.BBAmount*100 <= subscriptionInfo.NlCashMaxBb;
            }
            if (hand.IsTourney)
            {
                if (hand.TournamentInfo.BuyIn <= 9.001)
                {
                    return true;
                }
            }
            else
            {
                if (hand.IsLimit && hand.BBAmount <= 1.001)
                {
                    return true;
                }
                if (!hand.IsTourney && hand.IsLimit == false && hand.BBAmount <= 0.25001)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true at once when the subscription is not bound to a nickname; otherwise
        /// IsAllowedFor runs on a task-pool thread.
        /// </summary>
        public static async Task<bool> IsAllowedForAsync(Rooms room, string nickname, SubscriptionInfo subscriptionInfo)
        {
            if (!subscriptionInfo.IsBoundToNickname)
            {
                return true;
            }
            return await Task<bool>.Factory.StartNew(() => IsAllowedFor(room, nickname, subscriptionInfo));
        }

        /// <summary>
        /// Builds the set of active pack ids once from LicenseInfoAnswer, decrypted with the static
        /// Decryptor, and reuses it afterwards. While no answer is available, the method returns
        /// false and tries again on the next call.
        /// </summary>
        public static bool IsPackPurchased(string packId)
        {
            if (allowedPackIds == null)
            {
                var info = LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor);
                if (info != null)
                {
                    allowedPackIds = info.GetActivePacksIds().ToHashSet();
                }
                else
                {
                    allowedPackIds = null;
                }
            }

            if (allowedPackIds == null)
            {
                return false;
            }
            return allowedPackIds.Contains(packId);
        }
    }
}
