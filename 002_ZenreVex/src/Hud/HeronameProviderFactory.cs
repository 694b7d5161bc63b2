/*
 * Hands out one hero-name provider per room, created on first request under a lock and cached in a
 * static dictionary, so later calls for the same room get the same instance.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
  public class HeronameProviderFactory
  {
    private static readonly Dictionary<Rooms, IHeronameProvider> dicProviders = new Dictionary<Rooms, IHeronameProvider>();

    public static IHeronameProvider GetHeronameProvider(Rooms room)
    {
      var locker = dicProviders;
      lock (locker)
      {
        if (dicProviders.TryGetValue(room, out var hnp))
          return hnp;

        if (room == Rooms.PokerStars)
          hnp = new HeroNameProviderPS();
        else
          hnp = new HeroNameProviderByHh(room);

        dicProviders.Add(room, hnp);

        return hnp;
      }
    }
  }
}
