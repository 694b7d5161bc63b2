using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex
{
    public partial class LicenseProvider
    {
        /// <summary>
        /// Whether the subscription covers this nickname in this room. One not bound to nicknames
        /// covers every nickname; one bound to them covers only a nickname among AllowedNicknames
        /// and not among ProhibitedNickanmes, so an unknown nickname is refused. Runs on a pool
        /// thread (IsAllowedForAsync), so the lists are read under their lock.
        /// </summary>
        private static bool IsAllowedFor(Rooms room, string nickname, SubscriptionInfo subscriptionInfo)
        {
            if (!subscriptionInfo.IsBoundToNickname)
            {
                return true;
            }
            var nicknameRoom = nickname.ToNicknameRoom(room);
            lock (nicknameFlowLockObject)
            {
                return !ProhibitedNickanmes.Contains(nicknameRoom) && AllowedNicknames.Contains(nicknameRoom);
            }
        }
    }
}
