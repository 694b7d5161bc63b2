namespace ZenreVex.DataModel
{
    /// <summary>
    /// Gives the string that characterizes an object (e.g. in a report row).
    /// </summary>
    public interface IGetCharacterticString
    {
        string GetCharString(object obj);
    }

    public partial class GetCharStrByName : IGetCharacterticString
    {
    }

    public class GetCharStrByToString : IGetCharacterticString
    {
        /// <summary>
        /// The characteristic string is simply the object's ToString result.
        /// </summary>
        public string GetCharString(object obj)
        {
            return obj.ToString();
        }
    }
}
