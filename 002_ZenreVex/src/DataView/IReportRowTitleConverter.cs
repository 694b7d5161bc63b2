namespace ZenreVex.DataView
{
    /// <summary>
    /// Turns the title (the group) of a report row into the text shown for it.
    /// </summary>
    public interface IReportRowTitleConverter
    {
        bool CanConvert(object rowTitle);

        string Convert(object rowTitle);
    }
}
