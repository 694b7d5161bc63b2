/*
 * Picks the table-title parser for a room: PokerStars gets a new RemoteTitleHelperPSSingle on
 * every call, five other rooms each share one static instance, and any other room throws
 * NotImplementedException.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
  public class TableTitleDataHelperFactory
  {
    /// <summary>
    /// Created once when the type initializes and returned to every caller, so each instance is
    /// shared across tables and threads.
    /// </summary>
    private static readonly TableTitleDataHelperPAC parserPAC = new TableTitleDataHelperPAC();
    private static readonly TableTitleParserIPoker parserIpoker = new TableTitleParserIPoker();
    private static readonly TableTitleDataParserWinamax parserWinamax = new TableTitleDataParserWinamax();
    private static readonly TableTitleDataHelperWPN parserWPN = new TableTitleDataHelperWPN();
    private static readonly TableTitleDataHelperMPN parserMPN = new TableTitleDataHelperMPN();

    public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
    {
      if (room == Rooms.PokerStars)
        return new RemoteTitleHelperPSSingle();

      if (room == Rooms.Pacific)
        return parserPAC;

      if (room == Rooms.IPoker)
        return parserIpoker;

      if (room == Rooms.Winamax)
        return parserWinamax;

      if (room == Rooms.WinningPokerNetwork)
        return parserWPN;

      if (room == Rooms.Microgaming)
        return parserMPN;

      throw new NotImplementedException();
    }
  }
}
