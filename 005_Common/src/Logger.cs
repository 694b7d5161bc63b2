using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// The program's log: one SmartInspect instance, off until enabled, and its main session.
    /// </summary>
    public static class Logger
    {
        public static readonly SmartInspect SmartInspect = new SmartInspect("ZenreVex");

        public static readonly SessionAdvanced Main = new SessionAdvanced(SmartInspect, "Main");
    }
}
