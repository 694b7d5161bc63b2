using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells regulars from fish; hand processing asks it for every player of a hand.
    /// </summary>
    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption);
    }
}
