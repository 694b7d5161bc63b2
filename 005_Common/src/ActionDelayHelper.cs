using System;
using System.Threading.Tasks;

namespace Common
{
    /// <summary>
    /// Runs an action after a delay, if a condition checked at the end of the delay still holds
    /// (e.g. close a popup only if the mouse has not come back).
    /// </summary>
    public static class ActionDelayHelper
    {
        /// <summary>
        /// Returns whether the action ran. The await resumes on the caller's context, so the
        /// condition and the action run on the caller's (UI) thread.
        /// </summary>
        public static async Task<bool> ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
        {
            if (delayMs > 0)
                await Task.Delay(delayMs);

            if (condition != null && !condition())
                return false;

            action();
            return true;
        }
    }
}
