/*
 * Names two room priority levels. High is 0, the default.
 */
namespace ZenreVex.Poker {
    public enum RoomsPriority {
        High,
        Low
    }
}
