using System.Collections.Generic;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A pot of an all-in showdown: its size, who can win it, and the board known when the last of
    /// them went all-in (null preflop).
    /// </summary>
    public class SidePotData
    {
        public double PotSize { get; set; }

        public List<string> Pretenders { get; set; }

        public string Board { get; set; }
    }
}
