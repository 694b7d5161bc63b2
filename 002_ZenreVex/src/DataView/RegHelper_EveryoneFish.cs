/*
 * Implements IRegHelper by treating every player as not a regular, whatever the nickname, room or
 * game type.
 */
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameType)
        {
            return false;
        }
    }
}
