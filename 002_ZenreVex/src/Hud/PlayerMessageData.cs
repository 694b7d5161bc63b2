/*
 * Describes one seat from a start-hand message: seat number, nickname, position, starting stack
 * and whether the player sits out.
 */
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class PlayerMessageData
    {
        public string Nickname;
        public int SeatNmb;
        public Positions Position;
        public double InitialStacksize;
        public bool IsSittingOut;

        public override string ToString()
        {
            // The null branch interpolates as empty text, so the sitting-out note appears only
            // when that flag is set.
            return $"{Nickname}, {SeatNmb}, {InitialStacksize}, {Position}{(IsSittingOut ? ", seating out" : null)}";
        }
    }
}
