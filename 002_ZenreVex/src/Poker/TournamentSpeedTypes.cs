/*
 * Tournament speed levels start at 1, so default value 0 matches no member.
 */
namespace ZenreVex.Poker {
    public enum  TournamentSpeedTypes:int {
        Normal=1,
        Turbo = 2,
        SuperTurbo=3
    }
}
