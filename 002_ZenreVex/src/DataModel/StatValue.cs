namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistic as shown: cases out of opportunities, the percentage (null without
    /// opportunities) and its text.
    /// </summary>
    public class StatValue
    {
        public int Cases;
        public int Opps;
        public double? Value;
        public string ValueString;
    }
}
