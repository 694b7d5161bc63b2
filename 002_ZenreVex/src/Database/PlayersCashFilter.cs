using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Limits of the cash tab of the players list; by default every player passes.
    /// </summary>
    public class PlayersCashFilter
    {
        public Range VpipRange = Range.ZeroTo100;
        public Range PfrRange = Range.ZeroTo100;
        public Range HandsRange = Range.ZeroToInf;
        public Range WonRange = Range.InfToInf;
        public Range WinRateRange = Range.InfToInf;
        public Range WonEvRange = Range.InfToInf;
        public Range EvWinRateRange = Range.InfToInf;
        public Range WonFromHeroRange = Range.InfToInf;
    }
}
