using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class AmountUnitsExtenstions
    {
        /// <summary>
        /// Returns null for any unit other than the three listed currencies.
        /// </summary>
        public static string ToAbbreviation(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.USD: return "$";
                case AmountUnits.EUR: return "€";
                case AmountUnits.GBP: return "£";
                default:
                    return null;
            }
        }
    }
}
