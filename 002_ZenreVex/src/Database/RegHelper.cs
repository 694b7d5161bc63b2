/*
 * Decides whether a player is a regular and caches the answer per nickname and room. A user-set
 * color marker decides first; otherwise the player's base stats are tested against the game type's
 * fish/reg option. The cache is cleared entirely when game type settings change, and one player
 * can be dropped from it. Every cache access shown here happens under one lock.
 */
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using Common.CompositeEvents;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    public class RegHelper : IRegHelper
    {
        public RegHelper()
        {
            _cache = new Dictionary<NicknameRoom, bool>();
            _lockObject = new object();
            _baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(OnConfigGameTypesChanged);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            bool reg;
            NicknameRoom nickRoom = nickname.ToNicknameRoom(room);

            // The whole lookup, including waiting for base stats to load, runs under the lock, so
            // concurrent callers block until it finishes.
            lock (_lockObject)
            {
                // The key ignores gameTypeOption, so the first answer for a player is reused for
                // any option until the entry is removed or the cache cleared.
                if (_cache.TryGetValue(nickRoom, out reg))
                    return reg;

                var marker = GetColorMarkersProvider().GetMarkerSetByUser(nickname.ToNicknameRoom(room));

                if (marker != null)
                {
                    reg = marker.IsReg;
                }
                else
                {
                    _baseStatsRepository.WaitLoadingPlayers();
                    var baseStats = _baseStatsRepository.Get(nickname, room);
                    // A player with no loaded base stats counts as not a regular.
                    reg = baseStats != null && gameTypeOption.FishRegOption.IsReg(baseStats);
                }

                _cache.Add(nickRoom, reg);

                return reg;
            }
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveFromCache(NicknameRoom player)
        {
            lock (_lockObject)
            {
                _cache.RemoveIfExists(player);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void OnConfigGameTypesChanged(ConfigGameTypes gameTypes)
        {
            lock (_lockObject)
            {
                _cache.Clear();
            }
        }

        private IColorMarkersProvider _colorMarkersProvider;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private IColorMarkersProvider GetColorMarkersProvider()
        {
            // Resolved on first use and kept afterwards.
            return _colorMarkersProvider ?? (_colorMarkersProvider = Workflow.Get<IColorMarkersProvider>());
        }

        private PlayersBaseStatsRepository _baseStatsRepository;
        public Dictionary<NicknameRoom, bool> _cache;
        public object _lockObject;
    }
}
