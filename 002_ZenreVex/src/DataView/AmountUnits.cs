namespace ZenreVex.DataView
{
    /// <summary>
    /// The unit amounts are shown in: a currency, or chips for tournaments. Usd is the same value
    /// as USD.
    /// </summary>
    public enum AmountUnits
    {
        USD,
        EUR,
        GBP,
        Chip,
        Usd = USD
    }
}
