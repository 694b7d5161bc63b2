namespace ZenreVex.Common
{
    public partial class Range
    {
        /// <summary>
        /// A new range from 0 to infinity on every read, like ZeroToInf.
        /// </summary>
        public static Range ZeroToInfinity => ZeroToInf;
    }
}
