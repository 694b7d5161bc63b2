/*
 * Picks one of four mouse or focus events for callers.
 */
namespace Common
{
    public enum EventToCommandEventTypes
    {
        MouseEnter,
        MouseLeftButtonDown,
        MouseLeave,
        LostFocus
    }
}
