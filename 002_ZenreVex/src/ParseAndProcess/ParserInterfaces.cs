/*
 * Three small parser contracts: building a string backward from a hand's last action and street, a
 * yes/no trigger check, and reading one player's seat data.
 */
namespace ZenreVex.ParseAndProcess
{
    public interface IBackwardParser
    {
        string ParseBackward(Hand hand, ActionInHand lastAction, Poker.Streets lastStreet);
    }

    public interface IParseTrigger
    {
        bool Check();
    }

    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(Parsers.StringReader reader, bool readStacksize = true);
    }
}
