/*
 * Returns a PokerStars-specific title check for PokerStars and, for every other room, a new check
 * that always accepts.
 */
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
  public class VerifyTableTitleFactory
  {
    public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
    {
      if (room == Rooms.PokerStars)
        return new VerifyTableTitlePs();
      
      return new VerifyTableTitleAlwaysTrue();
    }
  }
}
