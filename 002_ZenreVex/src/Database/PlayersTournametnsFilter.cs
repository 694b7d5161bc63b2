using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Limits of the tournaments tab of the players list; by default every player passes.
    /// </summary>
    public class PlayersTournametnsFilter
    {
        public Range VpipRange = Range.ZeroTo100;
        public Range PfrRange = Range.ZeroTo100;
        public Range HandsRange = Range.ZeroToInf;
        public Range WonRange = Range.InfToInf;
        public Range RoiRange = Range.InfToInf;
        public Range TournamentsCountRange = Range.ZeroToInf;
    }
}
