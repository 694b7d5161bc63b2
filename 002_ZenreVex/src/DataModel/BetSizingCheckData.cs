using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How a hand's hit action fared against one bet sizing option of the filter.
    /// </summary>
    public class BetSizingCheckData
    {
        public int Id;
        public bool Case;
        public bool Opp;
        public BetSizingOption BetSizingOption;
    }
}
