/*
 * Tells trips from a set in a three-of-a-kind. Trips is the default.
 */
namespace ZenreVex.Poker {
    public enum TripsTypes {
        Trips,
        Set
    }
}
