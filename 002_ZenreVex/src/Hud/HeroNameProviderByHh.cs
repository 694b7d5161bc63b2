using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// For rooms whose windows do not name the hero: the name the user set for the room, else the
    /// hero name last read from the room's auto-imported hand histories.
    /// </summary>
    public class HeroNameProviderByHh : IHeronameProvider
    {
        private readonly Rooms _room;

        public HeroNameProviderByHh(Rooms room)
        {
            _room = room;
        }

        public string GetHeroname()
        {
            return ConfigRooms.I.GetHeroname(_room) ?? ConfigHeronames.I.GetHeroname(_room);
        }
    }
}
