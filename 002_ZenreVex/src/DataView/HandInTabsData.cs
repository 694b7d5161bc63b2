using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of the hands tabs, holding the hand with its net and expected net result.
    /// </summary>
    public class HandInTabsData
    {
        public Hand Hand { get; set; }
        public double NetWon { get; set; }
        public double EvNetWon { get; set; }
        public string Heroname { get; set; }
    }
}
